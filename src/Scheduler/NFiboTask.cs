using System;

namespace Com.Hp.Evraria.Briberix.Pu.Nfib.Scheduler
{
    /// <summary>
    /// Class formed by all the task needed for this module to execute.</summary>
    [Serializable()]
    public class NFiboTask
    {
        /// <summary>
        /// Gets or sets the idenfifier of the task.
        /// </summary>
        public int TaskId
        {
            get;
            set;
        }
        /// <summary>
        /// Gets or sets the identifier of the device.
        /// </summary>
        public string Device
        {
            get;
            set;
        }
        /// <summary>
        /// Gets or sets a value indicating next date of execution.
        /// </summary>
        public DateTime FireDate
        {
            get;
            set;
        }
        /// <summary>
        /// Gets or sets the period (min) between Fire events of this task.
        /// </summary>
        public Int32 Lapse
        {
            get;
            set;
        }
        /// <summary>
        /// Gets or sets a value indicating if this task is registered to be executed by the scheduler.
        /// </summary>
        public Boolean IsRegistered
        {
            get;
            set;
        }
        /// <summary>
        /// Gets or sets a value indicating this task expires at some point of time.
        /// </summary>
        public Boolean Expires
        {
            get;
            set;
        }
        /// <summary>
        /// Gets or sets a value indicating date of expiration of task.
        /// </summary>
        public DateTime ExpirationDate
        {
            get;
            set;
        }
        /// <summary>
        /// Gets or sets a value indicating task is prepared to be deleted.
        /// </summary>
        public Boolean IsDirty
        {
            get;
            set;
        }
        /// <summary>
        /// Gets a value indicating this task is expired.
        /// True task is expired, False task is not expired.
        /// </summary>
        public Boolean IsExpired
        {
            // A task never expires while Expires is false, whatever ExpirationDate holds.
            get
            {
                Boolean status = false;
                if (Expires)
                {
                    // Local time is compared, so ExpirationDate must be stored in local time too.
                    if (ExpirationDate < DateTime.Now)
                    {
                        status = true;
                    }
                }
                return status;
            }
                        
        }
        /// <summary>
        /// Gets a value indicating if time is over for this task to be executed.
        /// </summary>
        public Boolean IsFireTime
        {
            get
            {
                // Strictly later than FireDate: a task whose FireDate equals the current instant
                // is not yet due.
                return DateTime.Now > FireDate;
            }
        }
        /// <summary>
        /// Gets or sets the server for this task.
        /// </summary>
        public Uri Server
        {
            get;
            set;
        }
    }
}
