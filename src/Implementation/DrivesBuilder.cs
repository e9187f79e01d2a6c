using System;

namespace BelneVel.KinematicsModel.Implementation
{
    /// <summary>
    /// construction of all drives
    /// </summary>
    public sealed class DrivesBuilder
    {
        /// <summary>
        /// Drive names
        /// </summary>
        enum DrivesNames
        {
            DC1 = 1,
            DC2 = 2,
            DC3 = 3,
            DC4 = 4,
            DC5 = 5,
            DC6 = 6,
            DC7 = 7,
            DC8 = 8,
            DC9 = 9,
            DC10 = 10,
            DC11 = 11,
            DC12 = 12,
            DC13 = 13,
            DC14 = 14,
            DC15 = 15,
            DC16 = 16,
            DC17 = 17,
            DC18 = 18,
        }
        /// <summary>
        /// Build model of drives
        /// </summary>
        /// <returns>Created instances</returns>
        public static Drive[] CreateDrives()
        {
            LoopTypes[] loopTypes = RobotVariables.Instance.LoopTypes;

            // Master 1 .. 6
            int[] masters = RobotVariables.Instance.MasterLoops;

            // Channels - 12 channel for 2 axes (may incl. master)
            int[] dseChannels = RobotVariables.Instance.DseChannels;

            // calculate count of master channels and slave channels
            int masterChannelCount = 0;
            int slaveChannelCount = 0;

            // Each nonzero entry in dseChannels counts one master drive.
            for(int i = 0; i < dseChannels.Length; i++)
            {
                // Channels have 1 ... 18
                if(dseChannels[i] != 0)
                    masterChannelCount++;
            }

            // Each nonzero entry in masters counts one slave drive, whose channel is its index
            // plus one.
            for(int i = 0; i < masters.Length; i++)
            {
                // Channels have 1 ... 18
                if(masters[i] != 0)
                    slaveChannelCount++;
            }

            Drive[] ret = new Drive[masterChannelCount + slaveChannelCount];

            // create master channel
            masterChannelCount = 0;
            slaveChannelCount = 0;
            for(int i = 0; i < dseChannels.Length; i++)
            {
                if(dseChannels[i] != 0)
                {
                    string driveName = string.Format("DC{0}", dseChannels[i]);
                    Drive drive = CreateDrive(driveName);
                    // Loop types are indexed by channel minus one.
                    drive.LoopType = loopTypes[dseChannels[i] - 1];
                    drive.SetValid(true);
                    ret[masterChannelCount] = drive;
                    masterChannelCount++;
                }
            }

            // create slave channel
            for(int i = 0; i < masters.Length; i++)
            {
                if(masters[i] != 0)
                {
                    // instance of master
                    Drive masterDrv = null;
                    // Finds the master among the drives created so far by its DC name; if none
                    // matches, masterDrv stays null and the slave is linked to no master.
                    for(int ii = 0; ii < masterChannelCount + slaveChannelCount; ii++)
                    {
                        if(ret[ii].Name == string.Format("DC{0}", masters[i]))
                        {
                            masterDrv = ret[ii];
                            break;
                        }
                    }

                    // The slave gets channel i + 1, e.g. masters[2] = 1 makes DC3 a slave of DC1.
                    Drive drive = CreateDrive(i + 1, masterDrv);
                    drive.LoopType = loopTypes[i];
                    drive.SetValid(true);
                    ret[masterChannelCount + slaveChannelCount] = drive;
                    slaveChannelCount++;
                }
            }

            return ret;
        }

        /// <summary>
        /// Create a new Drive instance with defined name, link it to master
        /// </summary>
        /// <param name="dseChannel"></param>
        /// <param name="master"></param>
        /// <returns></returns>
        static Drive CreateDrive(int dseChannel, Drive master)
        {
            string driveName = string.Format("DC{0}", dseChannel);
            Drive drive = CreateDrive(driveName);
            if(master != null)
                LinkDrive(master, drive);

            return drive;
        }

        /// <summary>
        /// Link Antecedent (Master drive) to Descendent (Slave drive)
        /// </summary>
        /// <param name="m"></param>
        /// <param name="s"></param>
        static void LinkDrive(Drive m, Drive s)
        {
            string assocName = string.Format("Link{0}To{1}", m.Name, s.Name);
            KinematicsAssociation assoc = new KinematicsAssociation(assocName, new KinematicsReference(m), new KinematicsReference(s));
            m.descendents.Add(assoc);
            s.antecendents.Add(assoc);
        }

        /// <summary>
        /// Create a new Drive instance with defined instance name
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        internal static Drive CreateDrive(string name)
        {
            DrivesNames drive = (DrivesNames)Enum.Parse(typeof(DrivesNames), name, false);

            return CreateDrive(drive);
        }

        /// <summary>
        /// Create a new Drive instance with defined instance name
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        static Drive CreateDrive(DrivesNames name)
        {
            // Returns an existing drive of that name from the model, else a new one with the enum
            // value as channel.
            Drive d = (Drive)KinematicsModel.Instance[typeof(Drive), name.ToString()];
            if(d == null)
                d = new Drive(name.ToString(), (int)name);

            return d;
        }
    }
}
