/*
 * Keeps a registry of thread tasks keyed by name. CreateThread builds a ThreadTask from the given
 * type, priority, interval and body, subscribes to its EndRun and stores it; EndRun removes the
 * task, so its name can be reused once it ends. Every read and write of the dictionary happens
 * under _thrLock, and the list properties return arrays copied under that lock.
 */
using System;
using System.Collections.Generic;
using System.Threading;

namespace RALRITIA.Async
{
    /// <summary>
    /// 线程管理类，对线程的统一管理、线程的统一创建
    /// </summary>
    public class ThreadManager : IThreadManager
    {
        private static IThreadManager _instance = new ThreadManager();
        #region 线程任务访问器
        /// <summary>
      /// 获取所有的线程任务
      /// </summary>
      public IThreadTask[] AllThreads
      {
         get
         {
            lock (_thrLock)
            {
               // Copied under the lock so callers can enumerate while tasks are added or removed.
               return new List<IThreadTask>(_taskDic.Values).ToArray();
            }
         }
      }

      /// <summary>
      /// 获取所有的运行中线程任务
      /// </summary>
      public IThreadTask[] AliveThreads
      {
         get
         {
            lock (_thrLock)
            {
               List<IThreadTask> taskList = new List<IThreadTask>();
               foreach (IThreadTask task in _taskDic.Values)
               {
                  // Alive is read at copy time; a task may stop right after the array is returned.
                  if (task.Alive == true)
                  {
                     taskList.Add(task);
                  }
               }
               return taskList.ToArray();
            }
         }
      }
        #endregion

        /// <summary>
        /// 获取线程管理类实例
        /// </summary>
        public static IThreadManager Instance
        {
            // Created with the class, so threads reading it at once get the same one; the only
            // instance because the constructor is private.
            get
            {
                if (_instance == null)
                {
                    _instance = new ThreadManager();
                }
                return _instance;
            }
        }

        #region 成员变量
        /// <summary>
        /// Guards _taskDic for creation, EndRun removal, lookups and both copies.
        /// </summary>
        private object _thrLock = new object();
        /// <summary>
        /// Uses the default comparer, so names are case-sensitive and a null name makes the
        /// dictionary throw ArgumentNullException.
        /// </summary>
        private Dictionary<string, IThreadTask> _taskDic = new Dictionary<string, IThreadTask>();

        #endregion

        /// <summary>
        /// 构造函数
        /// </summary>
        private ThreadManager()
        {
        }

        /// <summary>
        /// 在可执行线程中创建一个临时任务
        /// </summary>
        /// <param name="name">线程任务名称</param>
        /// <param name="taskAction">临时任务运行体</param>
        /// <returns>IThreadTask</returns>
        /// <exception cref="Exception">已经存在名称为【name】的线程</exception>
        public IThreadTask CreateThread(string name, Action<object> taskAction)
        {
            // A 临时任务 with Normal priority and an interval of 0.
            return this.CreateThread(name, ThreadTaskType.临时任务, ThreadPriority.Normal, 0, taskAction);
        }

      /// <summary>
      /// 在可执行线程中创建一个普通任务
      /// </summary>
      /// <param name="name">任务名称</param>
      /// <param name="taskType">任务类型</param>
      /// <param name="interval">时间间隔</param>
      /// <param name="taskAction">任务运行体</param>
       /// <returns>IThreadTask</returns>
      /// <exception cref="Exception">已经存在名称为【name】的线程</exception>
      public IThreadTask CreateThread(string name, ThreadTaskType taskType, int interval, Action<object> taskAction)
        {
            return this.CreateThread(name, taskType, ThreadPriority.Normal, interval, taskAction);
        }

 
      /// <summary>
      /// 在可执行线程中创建一个普通任务
      /// </summary>
      /// <param name="name">任务名称</param>
      /// <param name="taskType">任务类型</param>
      /// <param name="priority">线程优先级</param>
      /// <param name="interval">时间间隔</param>
      /// <param name="taskAction">任务运行体</param>
       /// <returns>IThreadTask</returns>
      /// <exception cref="Exception">已经存在名称为【name】的线程</exception>
      public IThreadTask CreateThread(string name, ThreadTaskType taskType, ThreadPriority priority, int interval, Action<object> taskAction)
      {
          lock (_thrLock)
          {
              // The duplicate check and the insert share one lock, so two callers cannot register
              // the same name. A name stays taken until that task raises EndRun.
              if (_taskDic.ContainsKey(name))
              {
                  throw new Exception("已经存在名称为[" + name + "]的线程");
              }
              else
              {
                  ThreadTask task = new ThreadTask(name, taskType, interval, taskAction, priority, this);
                  // Subscribed before the task is stored and returned, so its end always clears it
                  // from the registry.
                  task.EndRun += new EventHandler<RunEventArgs>(Task_EndRun);
                  _taskDic[name] = task;
                  return task;
              }
          }
      }

        // 线程结束运行的时候，从列表中移除
        private void Task_EndRun(object sender, RunEventArgs e)
        {
            lock (_thrLock)
            {
                // The sender must be an IThreadTask for the name lookup to work; removal is by
                // name only.
                IThreadTask task = sender as IThreadTask;
                if (_taskDic.ContainsKey(task.Name))
                {
                    _taskDic.Remove(task.Name);
                }
            }
        }

      /// <summary>
      /// 获取指定线程任务
      /// </summary>
      /// <param name="name">线程任务名称</param>
      /// <returns>IThreadTask</returns>
      public IThreadTask GetThread(string name)
      {
         lock (_thrLock)
         {
            // Returns null for unknown names and for tasks already removed at EndRun.
            if (_taskDic.ContainsKey(name))
            {
               return _taskDic[name];
            }
            return null;
         }
      }
    }
}
