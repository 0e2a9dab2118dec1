/*
 * Tracks whether the set of entries containing any watched substring changes between CheckEqual
 * calls, caching the last set that differed until ClearCache resets it.
 */
#nullable enable

namespace RenmeBex.Com.Lib
{
    public class ListDiffController
    {
        private List<string> targetList = new();
        private List<string> cacheList = new();

        public ListDiffController(params string[] target)
        {
            targetList.AddRange(target);
        }

        /// <summary>
        /// 指定列表  对比两次列表相同数据内容排序是否相同
        /// <para>同时也可以判断从有数据变成没有数据</para>
        /// </summary>
        /// <param name="newList"></param>
        /// <returns>false 有区别，true无区别</returns>
        public bool CheckEqual(List<string> newList)
        {
            // With no watch terms, every list counts as unchanged.
            if (!targetList.AnyEx())
            {
                return true;
            }
            if (!newList.AnyEx() && cacheList.AnyEx())
            {//缓存有数据   新数据为空
                cacheList.Clear();
                return false;
            }
            List<string> contain = new();
            foreach (var value in newList)
            {
                // Matching is by case-insensitive substring, so the term "usb" selects "USB Mouse"
                // but not "Keyboard".
                if (targetList.AnyEx(x => value.Contains(x, StringComparison.OrdinalIgnoreCase)))
                {
                    contain.Add(value);
                }
            }
            // Both sides are sorted first, so the same entries in another order count as equal,
            // while duplicates matter: ["a","a"] differs from ["a"].
            var isEqual = contain.OrderBy(x => x).SequenceEqual(cacheList.OrderBy(x => x));
            if (!isEqual)
            {
                cacheList = contain;
            }
            return isEqual;
        }

        public void ClearCache()
        {
            cacheList.Clear();
        }

        public bool HasData => cacheList.Count > 0;
    }
}
