using System;
using System.ServiceModel;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using log4net;

using Com.Hp.Evraria.Briberix.Pu.Nfib.Logger;
using Com.Hp.Evraria.Briberix.Pu.Nfib.Configurator;

namespace Com.Hp.Evraria.Briberix.Pu.Nfib.Scheduler
{
    /// <summary>
    /// Class that manages all the task. 
    /// Task data is stored to disk in order to survive to computer restarts.
    /// </summary>
    [Serializable()]
    public class NFiboTaskManager
    {
        #region Statics
        /// <summary>
        /// Task file name.
        /// </summary>
        private static string tasksFileName = "fibomngr.fib";
        /// <summary>
        /// Logger.
        /// </summary>
        private static ILog logger = NFiboLogger.Log4NetLogger;

        #endregion

        #region Fields
        /// <summary>
        /// Collection of available tasks.
        /// </summary>
        private Collection<NFiboTask> taskList = new Collection<NFiboTask>();
        /// <summary>
        /// Full qualified path for tasks file.
        /// </summary>
        private String tasksFilePath;
        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="NFiboTaskManager"/> class.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("StyleCop.CSharp.DocumentationRules", "SA1650:ElementDocumentationMustBeSpelledCorrectly", Justification = "appdata has been reviewed. It is OK")]
        public NFiboTaskManager(String name)
        {
            // A null name falls back to the bare file name, which resolves against the current
            // working directory.
            if (name != null)
            {
                tasksFilePath = NFiboConfigurator.MakeConfigPath(name);
                if ((tasksFilePath != null) && (tasksFilePath.Length > 0))
                {
                    // If the configuration directory does not exist the bare file name is used
                    // instead of failing; an empty path from MakeConfigPath leaves tasksFilePath
                    // empty.
                    tasksFilePath = (Directory.Exists(tasksFilePath) == false) ? tasksFileName :
                        Path.GetFullPath(Path.Combine(tasksFilePath, tasksFileName));
                }
            }
            else
            {
                tasksFilePath = tasksFileName;
            }
        }
        #endregion

        //---------------------------------------------------------
        // Public Properties / Method
        //---------------------------------------------------------

        #region Public Properties
        /// <summary>
        /// Gets the list of registered tasks for fibo schedule.
        /// </summary>
        public Collection<NFiboTask> TaskList
        {
            get
            {
                return taskList;
            }
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Add a new task to the task list.
        /// </summary>
        /// <param name="task"></param>
        public void AddTask(NFiboTask task)
        {
            taskList.Add(task);
        }


        /// <summary>
        /// Save all tasks to disk.
        /// </summary>
        public void SaveToDisk()
        {
            logger.Info("Saving tasks list to disk.");
            // Clean up the tasks list. Remove old jobs.
            CleanExpiredTasks();
            // The whole manager, not just the list, is written, because Deserialize reads back an
            // NFiboTaskManager and takes its TaskList.
            Serialize();
        }

        /// <summary>
        /// Loads all tasks from a file in disk
        /// </summary>
        public void LoadFromDisk()
        {
            logger.Info("Load tasks list from disk.");

            // Clean the tasks lists and reads again from disk.
            taskList.Clear();
            // Deserialize never returns null: a missing or corrupt file yields an empty list, so
            // all tasks are lost and devices get new ones.
            taskList = Deserialize(tasksFilePath);
            CleanExpiredTasks();
            // Every loaded task starts unregistered; MergeDevicesRegistered later marks those
            // whose device is still present.
            UnregisterAllTasks();
        }

        /// <summary>
        /// Marks a task as dirty without removing it from the list. Dirty tasks are dropped
        /// the next time the list is cleaned up.
        /// </summary>
        /// <param name="task">The task to remove.</param>
        public void RemoveTask(NFiboTask task)
        {
            if (task != null)
            {
                logger.Info("Removing task: " + task.TaskId + " for device: " + task.Device);
                // IndexOf uses reference equality because NFiboTask does not override Equals, so
                // the task must be an instance from this list; otherwise index is -1 and the
                // indexer throws.
                Int32 index = taskList.IndexOf(task);
                taskList[index].IsDirty = true;
            }
            else
            {
                throw new ArgumentNullException("task");
            }

        }

        /// <summary>
        /// Method to clean up the rtask list. Task to be checked and removed are Expired and Dirty tasks.
        /// </summary>
        public void CleanUpTaskList()
        {
            logger.Info("Cleanning up the tasks list.");
            // Dirty tasks are only removed here, in SaveToDisk and in LoadFromDisk; until then
            // they stay in TaskList.
            CleanExpiredTasks();
        }



        /// <summary>
        /// This method Check and merges a device id by a task list. 
        /// </summary>
        /// <param name="deviceIdList">Available device print services.</param>
        /// <returns>The devices that have no task yet.</returns>
        public Collection<String> MergeDevicesRegistered(Collection<String> deviceIdList)
        {
            Collection<String> deviceRegisteredList = new Collection<String>();

            if (deviceIdList != null)
            {
                if (deviceIdList.Count > 0)
                {
                    // Each device is checked against the tasks, which also sets IsRegistered on
                    // every matching task as a side effect. An empty device id is never matched
                    // and is always reported as lacking a task.
                    foreach (String deviceId in deviceIdList)
                    {
                        // The id of this device registered has no task asociated
                        if (RegisterDeviceManaged(deviceId) == false)
                        {
                            logger.Info("This device is not managed jet: " + deviceId);
                            deviceRegisteredList.Add(deviceId);
                        }
                    }
                }
            }
            else
            {
                throw new ArgumentNullException("deviceIdList");
            }

            return deviceRegisteredList;
        }

        #endregion

        #region protected methods

        /// <summary>
        /// This method deserializes tasks.
        /// </summary>
        /// <returns>The tasks read from the file.</returns>
        protected static Collection<NFiboTask> Deserialize(String tasksFilePath)
        {
            Collection<NFiboTask> tasksList = null;
            FileStream fileStream = null;
            try
            {
                // FileMode.Open throws FileNotFoundException, an IOException, when the file is
                // absent, which lands in the first catch.
                fileStream = new FileStream(tasksFilePath, FileMode.Open);
                BinaryFormatter binaryFormatter = new BinaryFormatter();
                // The binder limits the types the formatter may create to those in allowedTypes;
                // any other type in the file raises SerializationException and an empty list is
                // used.
                binaryFormatter.Binder = new TaskTypeBinder();
                tasksList = ((NFiboTaskManager)binaryFormatter.Deserialize(fileStream)).TaskList;
                fileStream.Close();
                fileStream = null;
            }
            catch (IOException)
            {
                // It occurs when the file does not exist - First time.
                tasksList = new Collection<NFiboTask>();
                logger.Info("NFiboTaskManager:Deserialize() - IO Exception.");
            }
            catch (SerializationException)
            {
                tasksList = new Collection<NFiboTask>();
                logger.Info("NFiboTaskManager:Deserialize() - Serialization Exception.");
            }
            finally
            {
                if (fileStream != null)
                {
                    fileStream.Dispose();
                }
            }

            return tasksList;
        }

        /// <summary>
        /// This method serializes tasks.
        /// </summary>
        protected void Serialize()
        {
            FileStream fileStream = null;

            try
            {
                // FileMode.Create truncates the existing file, so a failure during writing leaves
                // it incomplete; the exception is not caught here and reaches the caller.
                fileStream = new FileStream(tasksFilePath, FileMode.Create);
                BinaryFormatter binaryFormatter = new BinaryFormatter();
                binaryFormatter.Serialize(fileStream, this);
                fileStream.Close();
                fileStream = null;
            }
            finally
            {
                if (fileStream != null)
                {
                    fileStream.Dispose();
                }
            }
        }


        /// <summary>
        /// All tasks are unregistered. Called at the beginning of execution.
        /// </summary>
        protected void UnregisterAllTasks()
        {
            foreach (NFiboTask task in taskList)
            {
                task.IsRegistered = false;
            }
        }

        /// <summary>
        /// Marks the tasks of the device as registered.
        /// </summary>
        /// <param name="deviceId">The device to be registerd.</param>
        /// <returns>True if any task belongs to the device.</returns>
        protected bool RegisterDeviceManaged(String deviceId)
        {
            Boolean found = false;

            if (deviceId != null)
            {
                if (deviceId.Length > 0)
                {
                    foreach (NFiboTask task in taskList)
                    {
                        if (task.Device == deviceId)
                        {
                            task.IsRegistered = true;
                            found = true;
                        }
                    }
                }
            }
            else
            {
                throw new ArgumentNullException("deviceId");
            }

            return found;
        }


        /// <summary>
        /// Method to Clean up the tasks expired from the task list.
        /// </summary>
        protected void CleanExpiredTasks()
        {
            Collection<NFiboTask> newList = new Collection<NFiboTask>();
            foreach (NFiboTask task in taskList)
            {
                // Both expired and dirty tasks are dropped; the kept tasks are the same instances,
                // so references held by callers stay valid.
                if ((task.IsExpired == false) && (task.IsDirty == false))
                {
                    newList.Add(task);
                }
                else
                {
                    logger.Info("Cleanning this task because is expired or dirty: " + task.TaskId + " for device: " + task.Device);
                }
            }

            // Assign the new list
            taskList.Clear();
            taskList = newList;
        }

        #endregion

        #region Private Types

        /// <summary>
        /// Restricts the types read from the tasks file to the ones the task list is made of.
        /// </summary>
        private sealed class TaskTypeBinder : SerializationBinder
        {
            private static readonly Type[] allowedTypes =
            {
                typeof(NFiboTaskManager), typeof(NFiboTask), typeof(NFiboTask[]),
                typeof(Collection<NFiboTask>), typeof(List<NFiboTask>), typeof(Uri), typeof(DateTime)
            };

            public override Type BindToType(string assemblyName, string typeName)
            {
                Type type = null;
                try
                {
                    // The type is looked up without throwing on failure; a null result or an
                    // exception both end in the rejection below.
                    type = Type.GetType(typeName + ", " + assemblyName, false);
                }
                catch (Exception)
                {
                    type = null;
                }

                // Type equality is exact, so subclasses or other generic instantiations of the
                // allowed types are rejected.
                if ((type == null) || (Array.IndexOf(allowedTypes, type) < 0))
                {
                    throw new SerializationException("Unexpected type in tasks file: " + typeName);
                }
                return type;
            }
        }

        #endregion
    }
}
