using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using System.Timers;
using Com.Hp.Evraria.Briberix.Pu.Nfib.Configurator;
using Com.Hp.Evraria.Briberix.Pu.Nfib.Dispatcher;
using Com.Hp.Evraria.Briberix.Pu.Nfib.Interfaces;
using Com.Hp.Evraria.Briberix.Pu.Nfib.Logger;
using Com.Hp.Evraria.Briberix.Pu.Nfib.Utils;
using log4net;

namespace Com.Hp.Evraria.Briberix.Pu.Nfib.Scheduler
{
    /// <summary>
    /// Class to manage the scheduler and the enviromnet of creation, dispatching and logic to take the current time.
    /// </summary>
    public class NFiboScheduler : IDisposable
    {
        /// <summary>
        /// Logger instance.
        /// </summary>
        private static ILog logger = NFiboLogger.Log4NetLogger;

        /// <summary>
        /// Object to signal the main scheduler routine.
        /// </summary>
        private static object forceDispatchSync = new object();

        /// <summary>
        ///  Object to signal the main scheduler routine.
        /// </summary>
        private static object dispatchSync = new object();

        /// <summary>
        ///  Object to signal the main scheduler routine.
        /// </summary>
        private static object addSync = new object();

        /// <summary>
        /// Default value to limit calls to Web application.
        /// </summary>
        private const int MaxHoursNextSendingDefaultValue = 7 * 24;

        /// <summary>
        /// Checks if the scheduler is started.
        /// </summary>
        private bool isStarted;

        /// <summary>
        /// Checks if the flag ForceDispatch is enabled.
        /// </summary>
        private bool forceDispatch;

        /// <summary>
        /// Object that represents Fibonacci configuration file.
        /// </summary>
        private NFiboConfiguratorInfoItemFile fiboConfiguratorInfoItemFile;

        /// <summary>
        /// Manager to administrate the list of tasks.
        /// </summary>
        private NFiboTaskManager taskManager;

        /// <summary>
        /// Configurator of the scheduler.
        /// </summary>
        private NFiboSchedulerConfigurator configurator = 
            new NFiboSchedulerConfigurator();

        /// <summary>
        /// Application name
        /// </summary>
        private string applicationName;

        /// <summary>
        /// Application data path name.
        /// </summary>
        private string appDataPathName;

        /// <summary>
        /// Dictionary which contains all the devices which are registered into the system.
        /// </summary>
        private Dictionary<string, IFiboDevice> devicesRegistered =
            new Dictionary<string, IFiboDevice>();

        /// <summary>
        /// Interface that allows to communicate with Web application.
        /// </summary>
        private NFiboDispatcher dispatcher;

        /// <summary>
        /// Represent the time when the scheduler was started.
        /// </summary>
        private DateTime baseTime;

        /// <summary>
        /// Timer that is responsible to fire the Tick event.
        /// </summary>
        private System.Timers.Timer timer = new System.Timers.Timer();

        /// <summary>
        /// Class to manage the scheduler and the enviromnet of creation, dispatching and logic to take the current time.
        /// </summary>
        public NFiboScheduler()
        {
            this.InitializeScheduler(null);
        }
        /// <summary>
        /// Class to manage the scheduler and the enviromnet of creation, dispatching and logic to take the current time.
        /// </summary>
        /// <param name="applicationName">App execution name</param>
        public NFiboScheduler(string applicationName)
                                     
        {
            this.InitializeScheduler(applicationName);
        }
        
        /// <summary>
        /// Finalizes an instance of the <see cref="NFiboScheduler" /> class.
        /// </summary>
        ~NFiboScheduler()
        {
           // The finalizer passes false, so the timer, a managed object, is never touched from the
           // finalizer thread.
           this.Dispose(false);
        }

        /// <summary>
        /// Gets a value indicating whether the scheduler is started.
        /// </summary>
        public bool IsStarted
        {
            get 
            { 
                return this.isStarted; 
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the scheduler sends all enabled tasks regardless of whether it is its time or not.
        /// </summary>
        public bool ForceDispatch
        {
            get
            {
                return this.forceDispatch;
            }

            set
            {
                // Writes are locked, but reads in SchedulerOnFire are not.
                lock (forceDispatchSync)
                {
                    this.forceDispatch = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets the BaseTime ot the scheduler.
        /// </summary>
        public DateTime BaseTime
        {
            get 
            { 
                return this.baseTime; 
            }

            set 
            { 
                this.baseTime = value; 
            }
        }

        /// <summary>
        /// Gets the number of devices which are registered.
        /// </summary>
        public int DevicesRegistered
        {
            get
            {
                return this.devicesRegistered.Count;
            }
        }

        /// <summary>
        /// Gets the instance of NFiboConfiguratorInfoItemFile object which contains all fibonacci configuration information.
        /// </summary>
        /// <seealso cref="NFiboConfiguratorInfoItemFile" />
        public NFiboConfiguratorInfoItemFile FiboConfiguratorInfoItemFile
        {
            get 
            { 
                return this.fiboConfiguratorInfoItemFile; 
            }
        }

        /// <summary>
        /// Gets the Currrent task manager.
        /// </summary>
        protected NFiboTaskManager TaskManager
        {
            get
            {
                return this.taskManager;
            }
        }

        /// <summary>
        /// Gets or sets the the application data path where the file is located 
        /// taken on account WSH login user.
        /// </summary>
        protected string AppDataPathName
        {
            get
            {
                return this.appDataPathName;
            }

            set
            {
                this.appDataPathName = value;
            }
        }

       /// <summary>
       /// Register a new device into the system.
       /// </summary>
       /// <param name="device">the device to be registered.</param>
       /// <param name="currentBaseTime">the current base time of the scheduler (Time Of The Day: 00:10 - 00:30 - 00:50 etc.).</param>
       /// <exception cref="ArgumentNullException">If the device paramter is null.</exception>
        public void Register(IFiboDevice device, DateTime currentBaseTime)
        {
            if (device != null)
            {
                // A tick runs under dispatchSync, so holding it keeps the devices, the task list
                // and BaseTime from changing while a tick reads them.
                lock (dispatchSync)
                {
                    // A device with an already registered identifier replaces the earlier entry
                    // instead of throwing.
                    this.devicesRegistered[device.Identifier] = device;

                    Collection<string> newDevice = new Collection<string>();
                    newDevice.Add(device.Identifier);

                    lock(addSync)
                    { 
                        // addSync serialises task creation with the tick's snapshot of the task list.
                        this.ConfigureTaskManager(newDevice, currentBaseTime);
                    }
                }
            }
            else
            {
                throw new ArgumentNullException("device");
            }
        }

        /// <summary>
        /// Remove a registeredd device into the system.
        /// </summary>
        /// <param name="device">the device to be removed.</param>
        /// <exception cref="ArgumentNullException">If the device paramter is null.</exception>
        public void Unregister(IFiboDevice device)
        {
            if (device != null)
            {
                lock (dispatchSync)
                lock (addSync)
                {
                    // Only the device entry is removed, and its tasks stay in the task manager.
                    this.devicesRegistered.Remove(device.Identifier);
                } 
            }
            else
            {
                throw new ArgumentNullException("device");
            }
        }
        
        /// <summary>
        /// Valiates if the device is registered.
        /// </summary>
        /// <param name="device">Device to valiate.</param>
        /// <returns>True if the device is registered otherwise false.</returns>
        public bool IsDeviceRegistered(IFiboDevice device)
        {
            if (device != null)
            {
                return this.devicesRegistered.ContainsKey(device.Identifier); 
            }
            else
            {
               throw new ArgumentNullException("device");
            }
        }

        /// <summary>
        /// Start the scheduler.
        /// </summary>
        public void Start()
        {
            if (!this.isStarted)
            {
                logger.Info("Starting NFibonacci scheduler.");

                int looping = this.configurator.GetNumericConfigValue("Looping");

                this.StartTimer(looping, this.SchedulerOnFire);  
                // isStarted is set only after the timer starts, so an exception from StartTimer
                // leaves the scheduler not started.
                this.isStarted = true;

                logger.Info("NFibonacci scheduler was started.");
            }
        }

        /// <summary>
        /// Stop the scheduler.
        /// </summary>
        public void Stop()
        {
            if (this.isStarted)
            {
                logger.Info("Stopping NFibonacci scheduler.");

                // The timer stops before the tasks are saved, so no new tick starts during the
                // save.
                this.StopTimer();
                // The saved tasks are restored by LoadFromDisk when the next scheduler instance is
                // initialised. A tick still running is waited for, so that the save does not read
                // the task list while the tick changes it.
                lock (dispatchSync)
                {
                    this.taskManager.SaveToDisk();
                }
                this.isStarted = false;

                logger.Info("NFibonacci scheduler was stopping.");
            }
        }

        /// <summary>
        /// Dispose resource.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Obtains the identifiers of all the registered devices.
        /// </summary>
        /// <returns>Collection with the identifiers of the registered devices.</returns>
        protected Collection<string> ObtainDevicesIdRegistered()
        {
            Collection<string> devicesIdList = new Collection<string>();

            // Reads the dictionary without addSync, so it should not run while Register or
            // Unregister may change it.
            foreach (KeyValuePair<string, IFiboDevice> deviceItem in this.devicesRegistered)
            {
                logger.Info("This device was registered: " + deviceItem.Key);
                devicesIdList.Add(deviceItem.Key);
            }

            return devicesIdList;
        }

        /// <summary>
        /// Load a provided list of server taking into account the device information.
        /// </summary>
        /// <param name="devicesIdList">List of devices identifier to load the configuration.</param>
        protected void ConfigureTaskManager(Collection<string> devicesIdList, DateTime currentBaseTime)
        {
            // MergeDevicesRegistered returns only the identifiers that still need tasks. An
            // already known device gets no new tasks.
            Collection<string> devicesCollection = this.taskManager.MergeDevicesRegistered(devicesIdList);

            // The call was from Register.
            if (devicesCollection.Count > 0)
            {
                // BaseTime must be set before tasks are created, because CreateNewTask computes
                // FireDate and ExpirationDate from it.
                this.BaseTime = currentBaseTime;
            }

            foreach (string deviceId in devicesCollection)
            {
                logger.Info("This device is not registered and the scheduler creates a new task for id: " + deviceId);

                IFiboDevice device = this.devicesRegistered[deviceId];
                // This replaces the shared configuration object. The following call and
                // CreateNewTask read it, so it must run first for each device.
                this.LoadFibonacciConfigServer(device);
                // Only the first data sender's destinations are used, and each URL gets one main
                // task.
                this.CreateTasksPerServer(device, this.FiboConfiguratorInfoItemFile.JsonConfigurationSettings.DataSenders[0].HttpDestinations);
            }
        }

        /// <summary>
        /// Load a provided list of server taking into account the device information.
        /// </summary>
        /// <param name="device">device information.</param>
        protected void LoadFibonacciConfigServer(IFiboDevice device)
        {
            if (device != null)
            {
                // The field holds the configuration of the last device loaded. Main tasks created
                // afterwards read MaxHours from it.
                this.fiboConfiguratorInfoItemFile = new NFiboConfiguratorInfoItemFile(device.ProductNumber, 
                                                                                      device.SerialNumber, 
                                                                                      device.FWVersion); 

                this.FiboConfiguratorInfoItemFile.LoadConfiguration(Constants.ApplicationName, FiboFormatFile.Json, device.ConfigurationProfileType); 
            } 
        }
        /// <summary>
        /// Create a list of new tasks validating if the devices has a particular url in their profile
        /// and the url is whether added or not into the InternalServerList.
        /// </summary>
        /// <param name="device">device registered.</param>
        protected void CreateTasksPerServer(IFiboDevice device)
        {
            if (device != null)
            {
                // This overload takes its URLs from the XML "URLSequence" configuration instead of
                // the device profile.
                Dictionary<string, string> urlList = this.configurator.GetConfigCollection("URLSequence", "url");

                foreach (KeyValuePair<string, string> urlItem in urlList)
                {
                    logger.Info("Creating task for device: " + device.Identifier + " and server: " + urlItem.Value);

                    // A malformed URL throws UriFormatException, which stops the tasks for the
                    // remaining URLs from being created.
                    Uri uri = new Uri(urlItem.Value);
                    NFiboTask task = this.CreateNewTask(device, 
                                                        "Main", 
                                                        uri);

                    this.taskManager.AddTask(task);
                }
            }
            else
            {
                throw new ArgumentNullException("device");
            }
        }

        /// <summary>
       /// Create a list of new tasks validating if the devices has a particular url in their profile
       /// and the url is whether added or not into the InternalServerList.
       /// </summary>
       /// <param name="device">device registered.</param>
       /// <exception cref="ArgumentNullException">If the device parameter is null.</exception>
        protected void CreateTasksPerServer(IFiboDevice device, IList<string> urls)
        {
            if (device != null && urls != null)
            {
                foreach (string urlItem in urls)
                {
                    logger.Info("Creating task for device: " + device.Identifier + " and server: " + urlItem);

                    // A malformed URL throws UriFormatException, which stops the tasks for the
                    // remaining URLs from being created.
                    Uri uri = new Uri(urlItem);
                    NFiboTask task = this.CreateNewTask(device, 
                                                        "Main",
                                                        uri);

                    this.taskManager.AddTask(task);
                }
            }
            else
            {
                throw new ArgumentNullException("device");
            }
        }
        /// <summary>
        ///  Dispose method.
        /// </summary>
        /// <param name="disposing">True if disposing.</param>
        protected virtual void Dispose(bool disposing)
        {
            // Only the timer is released. The task list is not saved here, which is what Stop
            // does.
            if (disposing)
            {
                if (this.timer != null)
                {
                    this.timer.Stop();
                    this.timer.Dispose();
                    this.timer = null;
                }
            }
        }

        /// <summary>
        /// Start the internal scheduler.
        /// </summary>
        /// <param name="lapse">The time in milliseconds for the timer to detect that is time to send a task.</param>
        /// <param name="eventHandler">A Delegate method which implements some logic when the timer pass trought a lapse.</param>
        protected void StartTimer(int lapse, ElapsedEventHandler eventHandler)
        {
            // System.Timers.Timer throws ArgumentException for an interval that is not greater
            // than zero.
            this.timer.Interval = lapse;
            // Removed first, so a start after a stop does not subscribe the handler twice.
            this.timer.Elapsed -= eventHandler;
            this.timer.Elapsed += eventHandler;
            this.timer.Start();
        }

        /// <summary>
        /// Stop the internal scheduler.
        /// </summary>
        protected void StopTimer()
        {
            this.timer.Stop();
        }

        /// <summary>
        /// Main internal scheduler method.
        /// </summary>
        /// <param name="sender">The object that fires the tick event.</param>
        /// <param name="e">Represents the <see cref="ElapsedEventArgs"/> to the tick event.</param>
        protected void SchedulerOnFire(object sender, ElapsedEventArgs e)
        {
            // Elapsed is raised on thread-pool threads, so ticks can overlap. A tick that finds
            // the previous one still running is skipped rather than queued.
            if (Monitor.TryEnter(dispatchSync))
            {
                try
                {
                    // Runs outside addSync, before the snapshot is taken.
                    this.TaskManager.CleanUpTaskList();

                    Collection<NFiboTask> readOnlyTaskList;
                    // Snapshot the task list, so that tasks added during this tick, such as error
                    // tasks from ManageMainTask, are not dispatched until a later tick. Register
                    // waits for the tick to end.
                    lock (addSync)
                    {
                        readOnlyTaskList = new Collection<NFiboTask>();
                        foreach (NFiboTask task in this.taskManager.TaskList)
                        {
                            readOnlyTaskList.Add(task);
                        }
                    }
                    
                    // Every task rescheduled or created in this tick takes its FireDate and
                    // ExpirationDate from this one BaseTime, not from the moment it was
                    // dispatched.
                    this.BaseTime = DateTime.Now;
                    
                    foreach (NFiboTask task in readOnlyTaskList)
                    {
                        // A forced round sends every task in the snapshot, bypassing both
                        // IsFireTime and IsRegistered.
                        if ((task.IsFireTime && task.IsRegistered) || this.ForceDispatch)
                        {
                            this.DispatchTask(task);
                        }
                    }

                    this.RemoveLocalFiboContent(this.taskManager.TaskList);
                }
                catch (Exception exception)
                {
                    // Any exception not handled in DispatchTask ends the remaining dispatches of
                    // this tick. The task list is cleaned up again before the next tick.
                    logger.Error("NFiboScheduler:SchedulerOnFire - " + exception.Message);
                    this.TaskManager.CleanUpTaskList();
                }
                finally
                {
                    // ForceDispatch is cleared in finally, so a forced round happens only once
                    // even when the tick throws. The monitor is released last so that no other
                    // tick can start in between.
                    if (this.ForceDispatch)
                    {
                        lock (forceDispatchSync)
                        {
                            this.ForceDispatch = false;
                        }
                    }

                    Monitor.Exit(dispatchSync);
                }
            }
        }

        /// <summary>
        /// Dispatch the task to the server.
        /// </summary>
        /// <param name="task">Current task to be dispatched.</param>
        protected void DispatchTask(NFiboTask task)
        {
            if (task != null)
            {
                bool success = false;
                // Unregister leaves a device's tasks in place, and tasks loaded from disk may
                // belong to a device not registered yet: such a task waits for its device.
                IFiboDevice device;
                if (!this.devicesRegistered.TryGetValue(task.Device, out device))
                {
                    return;
                }

                // Only WebException and ArgumentNullException count as a failed send here. Any
                // other exception still runs the finally block (local save and reschedule) and
                // then propagates to SchedulerOnFire.
                try
                {
                    logger.Info("Dispatching task: " + task.TaskId + " for device: " + task.Device);

                    this.dispatcher.Dispatch(task, device);
		            
			        success = true;
                }
                catch (WebException ex)
                {
                    logger.Error("NFiboScheduler.DispatchTask() - The device " + task.TaskId + " has not connection with the server. Description: " + ex.Message);
                }
                catch (ArgumentNullException ex)
                {
                    logger.Error("NFiboScheduler.DispatchTask() - The device is 'Not Ready' or 'Sleep Mode' status. Content is empty or null. Description: " + ex.Message);
                }
                finally
                {
                    if (success)
                    {
                        // Success means Dispatch returned without throwing.
                        logger.Info("Dispatching process finish OK to Task: " + task.TaskId + " for the device: " + task.Device);
                    }
                    else
                    {
                        logger.Error("Dispatching process fails to Task: " + task.TaskId + " for the device: " + task.Device);
                        // On failure the content is kept in the device's local cip file for the
                        // error task to use. RemoveLocalFiboContent deletes it once no pending
                        // error task for that device remains.
                        NFiboDebug.SaveContentToLocalPath(device, this.CreateFullPathLocalFile(device.Identifier));
                    }

                    // Rescheduling runs on both success and failure, so a main task always moves
                    // to its next FireDate.
                    this.RescheduleTask(task, success);
                }
            }
            else
            {
                throw new ArgumentNullException("task");
            }
        }

        /// <summary>
        /// Reschedule the task.
        /// </summary>
        /// <param name="task">Current task to be rescheduling.</param>
        /// <param name="success">True if the task was dispatched successfully.</param>
        protected void RescheduleTask(NFiboTask task, bool success)
        {
            if (task != null)
            {
                // For example, a main task with a Lapse of 10080 minutes fires again one week
                // after this tick's BaseTime.
                task.FireDate = this.BaseTime.AddMinutes(task.Lapse);

                logger.Info("Task: " + task.TaskId + " for the device: " + task.Device + " has been rescheduling to fire date: " + task.FireDate + " to server: " + task.Server);

                // Expires is read from the "Caducities" configuration by task type, and it alone
                // decides whether a task is handled as an error task or a main task.
                if (task.Expires)
                {
                    // The task is an error task.
                    this.ManageErrorTask(task, success);
                }
                else
                {
                    // The task is a main task.
                    this.ManageMainTask(task, success);
                }
            }
            else
            {
                throw new ArgumentNullException("task");
            }
        }

        /// <summary>
        /// Create new error task.
        /// </summary>
        /// <param name="task">Info task</param>
        /// <param name="success">Success result</param>
        protected void ManageMainTask(NFiboTask task, bool success)
        {
            if (task != null)
            {
                // The main task keeps its own schedule. A failed send adds a separate error task
                // for the same device and server.
                if (!success)
                {
                    NFiboTask newTask = this.CreateNewTask(task.Device, "Error", task.Server);

                    this.taskManager.AddTask(newTask);

                    logger.Info("Main task fails, new error task has been created. Task: " + newTask.TaskId + " for the device: " + newTask.Device + " has been rescheduling to fire date: " + newTask.FireDate + " to server: " + newTask.Server);
                }
            }
            else
            {
                throw new ArgumentNullException("task");
            }
        }

        /// <summary>
        /// Remove or update the task error time.
        /// </summary>
        /// <param name="task">Info task</param>
        /// <param name="success">Success result</param>
        protected void ManageErrorTask(NFiboTask task, bool success)
        {
            if (task != null)
            {
                // An error task that neither succeeded nor expired stays in the list with its new
                // FireDate and fires again.
                if (success || task.IsExpired)
                {
                    this.TaskManager.RemoveTask(task);

                    logger.Info("The error task: " + task.TaskId + " for device: " + task.Device + " has been removed.");
                }
            }
            else
            {
                throw new ArgumentNullException("task");
            }
        }

        /// <summary>
        /// Create a new task class
        /// </summary>
        /// <param name="device">NFiboDevice value</param>
        /// <param name="taskType">Task type value</param>
        /// <param name="urlServer">Server info</param>
        /// <returns>A new instance of the NFiboTask class</returns>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1054:UriParametersShouldNotBeStrings", MessageId = "2#", Justification = "The url server must be a string type.")]
        protected NFiboTask CreateNewTask(IFiboDevice device, string taskType, Uri urlServer)
        {
            NFiboTask newTask = null;

            if (device != null)
            {
                newTask = this.CreateNewTask(device.Identifier, 
                                             taskType, 
                                             urlServer);
            }
            else
            {
                throw new ArgumentNullException("device");
            }

            return newTask;
        }

        /// <summary>
        /// Create a new task class
        /// </summary>
        /// <param name="deviceId">NFiboDevice value</param>
        /// <param name="taskType">Task type value</param>
        /// <param name="urlServer">Server info</param>
        /// <returns>A new instance of the NFiboTask class</returns>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1054:UriParametersShouldNotBeStrings", MessageId = "2#", Justification = "The url server must be a string type.")]
        protected NFiboTask CreateNewTask(string deviceId, string taskType, Uri urlServer)
        {
            NFiboTask newTask = null;

            if (!string.IsNullOrEmpty(deviceId) && urlServer != null && taskType != null)
            {
                if (taskType == "Main" || taskType == "Error")
                {
                    logger.Info("Creating new task with the next information: ");
                    newTask = new NFiboTask();
                    // One more than the highest id in the task list, so no two tasks share an id.
                    // RemoveLocalFiboContent compares tasks by this value.
                    newTask.TaskId = this.taskManager.TaskList.Count == 0 ? 1 : this.taskManager.TaskList.Max(t => t.TaskId) + 1;
                    logger.Info("--TaskId: " + newTask.TaskId.ToString(CultureInfo.InvariantCulture));
                    newTask.Device = deviceId;
                    logger.Info("--Device: " + newTask.Device);
                    newTask.IsRegistered = true;
                    logger.Info("--IsRegistered: " + newTask.IsRegistered.ToString());
                    newTask.Server = urlServer;
                    logger.Info("--Server: " + newTask.Server);
                    newTask.IsDirty = false;
                    logger.Info("--IsDirty: " + newTask.IsDirty.ToString());

                    if (taskType == "Error")
                    {
			            // The error-task lapse comes from the XML configuration and is keyed by
			            // task type.
			            newTask.Lapse = this.configurator.GetNumericConfigCollectionProperty("Lapses", "lapse", taskType);
                    }
                    else
                    {   
                         if (this.FiboConfiguratorInfoItemFile.JsonConfigurationSettings.NextSending.MaxHours == null)
                         {
                             // The default of 168 hours becomes 10080 minutes.
                             newTask.Lapse = MaxHoursNextSendingDefaultValue * 60;
                         }
                         else
			            {
                            // MaxHours is in hours, for example 168, which becomes 10080 minutes.
                            newTask.Lapse = this.FiboConfiguratorInfoItemFile.JsonConfigurationSettings.NextSending.MaxHours.Value * 60;
                        }
			        }

                    logger.Info("--Lapses: " + newTask.Lapse.ToString(CultureInfo.InvariantCulture));

                    newTask.Expires = this.configurator.GetBooleanConfigCollectionProperty("Caducities", "caducity", taskType); 
                    logger.Info("--Expires: " + newTask.Expires.ToString());
                    
                    // An expiring (error) task first fires one Lapse after BaseTime, while a main
                    // task gets FireDate equal to BaseTime.
                    newTask.FireDate = newTask.Expires ? this.BaseTime.AddMinutes(newTask.Lapse) : this.BaseTime;
                    logger.Info("--FireDate: " + newTask.FireDate.ToLongDateString() + newTask.FireDate.ToLongTimeString());
                    
                    if (newTask.Expires)
                    {
                        int retries = this.configurator.GetNumericConfigCollectionProperty("Retries", "retry", taskType);
                        // For example, a Lapse of 60 with 3 retries gives an ExpirationDate 180
                        // minutes after BaseTime.
                        newTask.ExpirationDate = this.BaseTime.AddMinutes(newTask.Lapse * retries);
                        logger.Info("--ExpirationDate: " + newTask.ExpirationDate);
                    }
                }
                else
                {
                    // Only "Main" and "Error" are accepted, with case-sensitive comparison.
                    throw new ArgumentException("taskType value is not 'Main' or 'Error'.");
                }
            }
            else
            {
                // The first parameter that fails the check, in the order deviceId, taskType,
                // urlServer, is reported.
                string invalidParameter = string.IsNullOrEmpty(deviceId) ? "deviceId" :
                                          (taskType == null ? "taskType" : 
                                                              "urlServer");

                throw new ArgumentNullException(invalidParameter);
            }

            return newTask;
        }

        /// <summary>
        /// Removes the local content file of the dispatched tasks when no pending
        /// error task remains for the same device.
        /// </summary>
        /// <param name="taskList">List of task to be checked</param>
        protected void RemoveLocalFiboContent(Collection<NFiboTask> taskList)
        {
            if (taskList != null && taskList.Count > 0)
            {
                // Iterates over a copy of the passed collection.
                var currentTaskList = new List<NFiboTask>();

                foreach (NFiboTask task in taskList)
                {
                    currentTaskList.Add(task);
                }

                foreach (NFiboTask task in currentTaskList)
                {
                    if (task.IsDirty)
                    {
                        // If the device has main and error list
                        // their instances of task must not delete
                        // the local file just the last task which
                        // has been dispatched.
                        bool exists = currentTaskList.Exists(
                            delegate(NFiboTask e)
                            {
                                return e.TaskId != task.TaskId && // Not the same task.
                                       e.Expires &&               // Is an error task.
                                       !e.IsDirty &&              // Task is updatable.
                                       e.Device == task.Device;   // Is the same device.
                            });

                        // The file is kept while another non-dirty error task of the same device
                        // still needs it for a resend.
                        if (!exists)
                        {
                            string fullPathFile = this.CreateFullPathLocalFile(task.Device);

                            if (File.Exists(fullPathFile))
                            {
                                File.Delete(fullPathFile);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Create a local file name for each task registered to save the content.
        /// </summary>
        /// <param name="identifierDevice">Identifier of the device.</param>
        /// <returns>The full path where is locate the file</returns>
        protected string CreateFullPathLocalFile(string identifierDevice)
        {
            string fullPathFile = string.Empty;
            // For example, identifier "X1" gives "cipX1.xml".
            string fileName = string.Format(CultureInfo.InvariantCulture, "cip{0}.xml", identifierDevice);

            // This tests the parent directory of AppDataPathName. When that directory is missing,
            // the bare file name is returned, which resolves against the current working
            // directory.
            if (!Directory.Exists(Path.GetDirectoryName(this.AppDataPathName)))
            {
                fullPathFile = fileName;
            }
            else
            {
                fullPathFile = Path.GetFullPath(Path.Combine(this.AppDataPathName, fileName));
            }

            return fullPathFile;
        }

        /// <summary>
        /// Initialize scheduler
        /// </summary>
        /// <param name="name">Appname for path</param>
        protected void InitializeScheduler(string name)
        {
            this.applicationName = name;
            // In the parameterless constructor the name is null, and every path and component is
            // derived from that null name.
            this.appDataPathName = NFiboConfigurator.MakeConfigPath(this.applicationName);
            this.dispatcher = new NFiboDispatcher(this.applicationName);
            this.taskManager = new NFiboTaskManager(this.applicationName);
            this.configurator.LoadConfiguration(this.applicationName, FiboFormatFile.Xml, FiboHelperConfigurationType.XDM);
            // Persisted tasks are loaded after the configurator, which CreateNewTask and the
            // dispatch path read.
            this.taskManager.LoadFromDisk();        
           logger.Info("NFiboScheduler instance created without application name string");
        }
    }
}
