using System;
using BelneVel.KinematicsModel.Implementation;

// Kinematik mit Dom
namespace BelneVel.KinematicsModel
{
    /// <summary>
    /// Properties and methods of Drive
    /// </summary>
    public class Drive : KinematicsObject
    {
        int channel;
        /// <summary>
        /// -1 marks "no value yet" so the first read counts as a change.
        /// </summary>
        long lastIncrements = -1;
        LoopTypes loopType;

        public Drive(string name, int channel)
            : base(name)
        {
            this.channel = channel;
        }

        /// <summary>
        /// The model's drive of that name, null where there is none (resolves a KinematicsReference)
        /// </summary>
        public static Drive GetInstanceByName(string name)
        {
            return (Drive)KinematicsModel.Instance[typeof(Drive), name];
        }

        /// <summary>
        /// Slave drives under Master drive
        /// </summary>
        public Drive[] Slaves
        {
            get
            {
                KinematicsObject[] objs = this.descendents.DescendentObjects;

                if(objs.Length > 0)
                {
                    Drive[] ret = new Drive[objs.Length];
                    for(int i = 0; i < objs.Length; i++)
                        ret[i] = (Drive)objs[i];

                    return ret;
                }
                else
                    return new Drive[0];
            }
        }

        /// <summary>
        /// DSE Kanal
        /// </summary>
        public int Channel
        {
            get { return channel; }
        }

        /// <summary>
        /// Type of DSE Kanal
        /// </summary>
        public LoopTypes LoopType
        {
            get { return loopType; }
            set { loopType = value; }
        }

        /// <summary>
        /// Aktueller Wert der Inkremente
        /// </summary>
        public long Increments
        {
            get 
            {
                // auf alle Fälle aktuelle Werte anfordern
                if(this.IsValid && incrementsChangedEvent == null)
                    RobotVariables.Instance.LoopAxisInc.Refresh();

                // Channels are numbered from 1, so channel n reads slot n - 1.
                return RobotVariables.Instance.LoopAxisInc[this.Channel - 1];
            }
            set
            {
                if(this.lastIncrements != value)
                {
                    this.lastIncrements = value;
                    RaiseIncrementsChanged();
                }
            }
        }


        /// <summary>
        /// Event nur bei Inkrementsänderung
        /// </summary>
        void RaiseIncrementsChanged()
        {
            if(incrementsChangedEvent != null) incrementsChangedEvent(this, EventArgs.Empty);
        }

        private event EventHandler incrementsChangedEvent;

        /// <summary>
        /// Raises the IncrementsChanged event
        /// </summary>
        public event EventHandler IncrementsChanged
        {
            add
            {
                if(this.incrementsChangedEvent == null)
                {
                    // First subscriber: reset the last value and hook LoopAxisInc.Changed once for
                    // all subscribers.
                    this.lastIncrements = -1;
                    this.incrementsChangedEvent += value;
                    RobotVariables.Instance.LoopAxisInc.Changed += new EventHandler(OnLoopAxisIncChanged);
                }
                else   // spezielle Anfrage für den Kunden
                {
                    this.incrementsChangedEvent += value;
                    // Unlike Axis, a null value here is not guarded and throws on the immediate
                    // call.
                    value(this, EventArgs.Empty);
                }
            }
            remove
            {
                this.incrementsChangedEvent -= value;

                if(this.incrementsChangedEvent == null)
                    RobotVariables.Instance.LoopAxisInc.Changed -= new EventHandler(OnLoopAxisIncChanged);
            }
        }

        /// <summary>
        /// Neuer Wert für Inkremente vom Gerät hat ereignet
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="ae"></param>
        void OnLoopAxisIncChanged(object sender, EventArgs ae)
        {
            // Reads the live count and writes it through the setter, which raises the event only
            // when the count changed.
            this.Increments = this.Increments;
        }
    }
}
