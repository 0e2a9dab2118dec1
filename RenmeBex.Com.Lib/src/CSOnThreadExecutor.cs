/*
 * Runs submitted actions one at a time, in order, on one background task per executor, and shares
 * executors by string key through a static dictionary. Submit enqueues under queueLock and signals
 * the AutoResetEvent. The worker wakes, dequeues one action under queueLock, signals again so it
 * wakes for the next item, and invokes the action while holding execLock. Wait polls until the
 * queue is empty, then takes execLock to wait for the running action to return. Cancel and Dispose
 * set canceled, clear the queue and wake the worker so its loop can exit.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace RenmeBex.Com.Lib
{
    /// <summary>
    /// 指定线程处理事件
    /// </summary>
    public class CSOnThreadExecutor : IDisposable
    {
        /// <summary>
        /// Created on the first GetCSOnThreadExecutor call; an entry stays until a canceled
        /// executor under that key is replaced.
        /// </summary>
        private static Dictionary<string, CSOnThreadExecutor> instances;
        private readonly AutoResetEvent are = new AutoResetEvent(false);
        private readonly Queue<Action> actions = new Queue<Action>();
        private bool canceled;
        private readonly Task task;
        private readonly object queueLock = new object();
        private readonly object execLock = new object();

        private CSOnThreadExecutor()
        {
            task = Task.Run(() =>
            {
                // canceled is checked only after each wake, so Cancel must also Set the event or
                // the task stays blocked in WaitOne.
                while (!canceled)
                {
                    are.WaitOne();
                    lock (execLock)
                    {
                        try
                        {
                            Action nextAction = null;
                            lock (queueLock)
                            {
                                if (actions?.Count > 0)
                                {
                                    nextAction = actions.Dequeue();
                                    // Signalling again after each dequeue makes the next WaitOne
                                    // return at once, so the queue drains one action per pass.
                                    // When the queue is empty no signal is left, and the worker
                                    // blocks until Submit.
                                    are.Set();
                                }
                            }

                            // The action runs outside queueLock, so other threads can keep
                            // submitting while it runs. execLock stays held so that Wait can tell
                            // when the action has finished.
                            nextAction?.Invoke();
                        }
                        catch (Exception ex)
                        {
                            Logger.Exception(ex);
                            // After a throwing action the event is set again so that the rest of
                            // the queue still drains.
                            are.Set();
                        }
                    }
                }
            });
        }

        /// <summary>
        /// With the same key, repeated calls return the same instance until it is canceled. A
        /// canceled one is disposed and replaced by a fresh executor with an empty queue.
        /// </summary>
        public static CSOnThreadExecutor GetCSOnThreadExecutor(string key)
        {
            if (instances == null)
            {
                instances = new Dictionary<string, CSOnThreadExecutor>();
            }
            if (!instances.ContainsKey(key))
            {
                instances.Add(key, new CSOnThreadExecutor());
            }

            CSOnThreadExecutor executor = instances[key] ?? (instances[key] = new CSOnThreadExecutor());
            if (executor.canceled)
            {
                // Taking and releasing queueLock lets a Cancel or Submit that is still running on
                // the old executor finish before it is disposed.
                lock (executor.queueLock)
                {
                }
                executor.Dispose();

                executor = instances[key] = new CSOnThreadExecutor();
            }

            return executor;
        }

        /// <summary>
        /// Cancels all remaining events to be processed and kills the thread.
        /// </summary>
        public void Cancel()
        {
            // 加锁保证原子性
            lock (queueLock)
            {
                canceled = true;
                actions.Clear();
                // Wakes the worker so it sees canceled and ends its loop.
                are.Set();
            }
        }

        /// <summary>
        /// 将一个待执行的事件加入到事件队列。
        /// </summary>
        public CSOnThreadExecutor Submit(Action action)
        {
            lock (queueLock)
            {
                // Once canceled, an executor rejects work; get a new one through
                // GetCSOnThreadExecutor.
                if (canceled)
                    throw new ObjectDisposedException($"{this}");
                actions.Enqueue(action);
                are.Set();
                return this;
            }
        }

        /// <summary>
        /// 阻塞，直到队列空了，而且这段时间没有提交新的事件 阻塞，直到队列空了，而且这段时间没有提交新的事件
        /// </summary>
        public void Wait()
        {
            bool isIdle = false;
            while (!isIdle)
            {
                lock (queueLock)
                {
                    // A canceled executor counts as idle because Cancel has emptied its queue.
                    isIdle = canceled || actions == null || !actions.Any();
                }
                Thread.Sleep(0);
            }
            // An empty queue only means the last action was dequeued. Taking execLock waits until
            // that action's invocation has returned.
            lock (execLock)
            {
                // 确保已执行的任务完成
            }
        }

        public void Dispose()
        {
            Cancel();//终止线程执行
            are.Set();//终止线程等待
            // Blocks until the worker loop exits, so Dispose must not be called from inside a
            // submitted action.
            task.Wait();
            task.Dispose();
            actions.Clear();
            GC.SuppressFinalize(this);
        }
    }
}
