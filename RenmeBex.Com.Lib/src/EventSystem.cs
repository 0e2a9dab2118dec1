/*
 * Routes events, keyed by enum values, to handler delegates. EventSystem is one shared instance
 * that keeps an EventGroup per enum type, and each group maps the enum's integer value to a
 * combined delegate. The static Register, UnRegisterEvent, SendEvent and ReleaseAll methods take
 * the singleton's lock and reach the group table through Instance. Sending invokes the handlers
 * registered for that exact enum value, passing them the integer value and the parameter.
 */
namespace RenmeBex.Com.Lib
{
    public class EventGroup 
    {  	
        /// <summary>
        /// A value may be a multicast delegate holding several handlers for the same event number.
        /// </summary>
        private Dictionary<int, OnEventFunc> _eventFuncDic = new();

        public EventGroup() {  }
        private OnEventFunc? GetEventFunc(int nEvent)
        { 
            return _eventFuncDic.TryGetValue(nEvent, out OnEventFunc? value) ? value : null;
        }
        public void Register(int nEvent, OnEventFunc onfunc)
        {
            if (GetEventFunc(nEvent) == null)
            {
                _eventFuncDic[nEvent] = onfunc;
            }
            else
            {
                // Removing before adding keeps a handler from being combined twice, so registering
                // the same handler again leaves one copy, moved to the end of the invocation
                // order.
                _eventFuncDic[nEvent] -= onfunc;
                _eventFuncDic[nEvent] += onfunc;
            }
        }
        public void UnRegister(int nEvent, OnEventFunc onfunc)
        {
            var eventFunc = GetEventFunc(nEvent);
            if (eventFunc != null)
            {
                // When the last handler is removed, the key stays with a null value; GetEventFunc
                // then reports it as absent, so a later Register stores a fresh delegate.
                _eventFuncDic[nEvent] -= onfunc;
            }
        }
        public void Release()
        {
            _eventFuncDic.Clear();
        }
        public void SendEvent(int nEvent, object param)
        {
            var eventFunc = GetEventFunc(nEvent);
            // A multicast delegate calls its handlers in the order they were combined; with no
            // handler, nothing runs.
            eventFunc?.Invoke(nEvent, param);
        }
        public int Count => _eventFuncDic.Count;
    }
    public class EventSystem : Singleton<EventSystem>
    {
        private Dictionary<string, EventGroup > _groupList = new(); //组队列
        /// <summary>
        /// 获取一个组
        /// </summary>
        private static EventGroup GetGroup(Enum eventType, bool autoCreate)
        {
             // Keying groups by the enum's type name keeps different enum types apart even when
             // their values match, e.g. two enums that each have a member with value 1 land in
             // separate groups.
             return GetGroup(eventType.GetType().FullName??string.Empty, autoCreate);
        }
        private static EventGroup GetGroup(string name, bool autoCreate)
        {
             // Callers hold syncObj here, and the Instance getter locks the same object; this
             // works because Monitor locks are reentrant on one thread.
             if (Singleton<EventSystem>.Instance._groupList.TryGetValue(name, out EventGroup value))
            {
                return value;
            }
            else
            {
                // Unregister and send pass false, so they never add empty groups.
                if (!autoCreate)
                {
                    return null;
                }
                value = new EventGroup();
                Singleton<EventSystem>.Instance._groupList.Add(name, value);
                return value;
            }
        }

        /// <summary>
        /// 注册一个事件
        /// </summary>
        /// <param name="eventType">事件ID</param>
        /// <param name="onFunc">事件处理函数</param>
        public static void Register(Enum eventType, OnEventFunc onFunc)
        {
            lock (syncObj)
            {
                var group = GetGroup(eventType, true);
                // Convert.ToInt32 turns the enum's underlying numeric value into the event number
                // within its group.
                group?.Register(Convert.ToInt32(eventType), onFunc);
            }
        }

        /// <summary>
        /// 移除一个注册事件
        /// </summary>
        /// <param name="eventType">事件ID</param>
        /// <param name="onFunc">事件处理函数</param>
        public static void UnRegisterEvent(Enum eventType, OnEventFunc onFunc)
        {
            lock (syncObj)
            {
                var group = GetGroup(eventType,false);
                group?.UnRegister(Convert.ToInt32(eventType), onFunc);
            }
        }

        /// <summary> 
        /// 释放所有的监听
        /// </summary>
        public static void ReleaseAll()
        {
            lock (syncObj)
            {
                Singleton<EventSystem>.Instance._groupList.Clear();
            }
        }

        /// <summary>
        /// 发送事件
        /// </summary>
        /// <param name="eventType">事件ID</param>
        public static void SendEvent(Enum eventType, object param=null)
        {
            // Sending takes the same lock as Register, UnRegisterEvent and ReleaseAll, so the
            // group table is not changed on another thread while it is read.
            lock (syncObj)
            {
                var group = GetGroup(eventType,false);
                group?.SendEvent(Convert.ToInt32(eventType), param);
            }
        }
    }
}
