using System;
using GSF.Data.Model;

namespace LSCVSReport.Model
{
    /// <summary>
    /// A system event as the client sees it, from either source: a manual event of the local store
    /// or an outage event of the outage database (IsITOA).
    /// </summary>
    public class SystemEvent
    {
        public int ID { get; set; }
        public bool IsITOA { get; set; }
        public DateTime StartTime { get; set; }
        public string Description { get; set; }
        public string Owner { get; set; }
        public double Voltage { get; set; }
        public string LSCVSCause { get; set; }
        public string ITOACause { get; set; }
        public string Note { get; set; }

        public SystemEvent()
        {
        }

        /// <summary>
        /// Manual events carry no outage cause: 'N/A', as the local filters compare.
        /// </summary>
        public SystemEvent(ManualSystemEvent item)
        {
            ID = item.ID;
            StartTime = item.StartDate;
            Description = item.Description;
            Owner = item.Owner;
            Voltage = item.Voltage;
            LSCVSCause = item.Cause ?? "";
            ITOACause = "N/A";
            Note = item.Note ?? "";
        }

        /// <summary>
        /// Outage events are all owned by 'CYREVO', as the outage filters compare; their cause and
        /// note are merged in from the local side tables.
        /// </summary>
        public SystemEvent(ITOASystemEvent item)
        {
            ID = item.APP_ID;
            IsITOA = true;
            StartTime = item.SCHED_START_DATE;
            Description = item.STATION;
            Owner = "CYREVO";
            Voltage = item.VOLTAGE_LEVEL;
            LSCVSCause = "";
            ITOACause = item.INITIATING_CAUSE_CODE;
            Note = "";
        }
    }

    /// <summary>
    /// An event entered by hand, kept in the local store.
    /// </summary>
    public class ManualSystemEvent
    {
        [PrimaryKey(true)]
        public int ID { get; set; }
        public DateTime StartDate { get; set; }
        public string Description { get; set; }
        public string Owner { get; set; }
        public double Voltage { get; set; }
        public string Cause { get; set; }
        public string Note { get; set; }

        public ManualSystemEvent()
        {
        }

        public ManualSystemEvent(SystemEvent item)
        {
            ID = item.ID;
            StartDate = item.StartTime;
            Description = item.Description;
            Owner = item.Owner;
            Voltage = item.Voltage;
            Cause = item.LSCVSCause;
            Note = item.Note;
        }
    }

    /// <summary>
    /// An event of the outage database, read-only here.
    /// </summary>
    public class ITOASystemEvent
    {
        [PrimaryKey(true)]
        public int APP_ID { get; set; }
        public DateTime SCHED_START_DATE { get; set; }
        public string STATION { get; set; }
        public double VOLTAGE_LEVEL { get; set; }
        public string INITIATING_CAUSE_CODE { get; set; }
    }

    /// <summary>
    /// The cause given to an outage event, keyed by its ID.
    /// </summary>
    public class LSCVSCauseITOA
    {
        [PrimaryKey]
        public int ID { get; set; }
        public string Cause { get; set; }
    }

    /// <summary>
    /// The note given to an outage event, keyed by its ID.
    /// </summary>
    public class NoteITOA
    {
        [PrimaryKey]
        public int ID { get; set; }
        public string Note { get; set; }
    }
}
