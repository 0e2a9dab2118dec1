/*
 * Provides lazily created, process-wide instances, one per type. Instance checks the field, then
 * takes the per-type lock and checks again before building the object through reflection, so
 * concurrent first calls create one instance. The base constructor runs the virtual Init hook, and
 * the finalizer runs Release. The two-parameter form builds a T but exposes it as IT.
 */
#nullable enable

namespace RenmeBex.Com.Lib
{
    /// <summary>
    /// 单实例类
    /// </summary>
    public class Singleton<T> where T : class
    {
        /// <summary>
        /// Being a static field of a generic class, each closed type gets its own lock object;
        /// derived classes such as EventSystem reuse it for their own locking.
        /// </summary>
        protected static readonly object syncObj = new();

        //保存静态实例。
        private static volatile T? s_instance;

        public static T Instance
        {
            get
            {
                if (s_instance == null)
                {
                    lock (syncObj)
                    {
                        // The binding flags include NonPublic, so T may keep its constructor
                        // private, but T needs a parameterless constructor, otherwise
                        // GetConstructor returns null and the call throws.
                        s_instance ??= (T)typeof(T).GetConstructor(
                            System.Reflection.BindingFlags.Instance |
                            System.Reflection.BindingFlags.NonPublic |
                            System.Reflection.BindingFlags.Public,
                            null, new Type[0], new System.Reflection.ParameterModifier[0])!
                            .Invoke(new object[0]);
                    }
                }
                return s_instance;
            }
        }

        protected Singleton()
        {
            // Init runs from the base constructor, after the derived field initializers but before
            // the derived constructor body, so overrides do not see assignments made in that body.
            Init();
        }

        ~Singleton()
        {
            Release();
        }

        /// 初始化。
        protected virtual void Init()
        {
        }

        /// 释放。
        public virtual void Release()
        {
        }
    }

    public class Singleton<T, IT> where T : class, IT
    {
        protected static readonly object syncObj = new();
        static IT? s_instance;
        public static IT Instance
        {
            get
            {
                if (s_instance == null)
                {
                    lock (syncObj)
                    {
                        // The same reflective creation as above, but the T instance is stored and
                        // returned typed as IT.
                        s_instance ??= (T)typeof(T).GetConstructor(
                            System.Reflection.BindingFlags.Instance |
                            System.Reflection.BindingFlags.NonPublic |
                            System.Reflection.BindingFlags.Public,
                            null, new Type[0], new System.Reflection.ParameterModifier[0])!
                            .Invoke(new object[0]);
                    }
                }
                return s_instance;
            }
        }
        protected Singleton()
        {
            Init();
        }

        ~Singleton()
        {
            Release(); ;
        }

        /// 初始化
        protected virtual void Init()
        {
        }

        /// 释放
        public virtual void Release()
        {
        }
    }
}
