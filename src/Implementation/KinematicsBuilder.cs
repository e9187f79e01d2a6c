/*
 * Builds the model's kinematics: ROBOT always comes first, followed by one external kinematics for
 * each entry in RobotVariables.Instance.ExtKinematiks that is not NONE. Each external kinematics
 * is named after its entry and keeps its controller index. ReadKinematics then fills in each
 * kinematics. The robot is linked to axes A1 to An, where n is RobotAxesCount. An external
 * kinematics takes its description from $ET?_NAME[] and its axis chain from $ET?_AX. Axes come
 * from AxesBuilder.CreateAxis, which reuses an axis already in the model.
 */
namespace BelneVel.KinematicsModel.Implementation
{
    /// <summary>
    /// construction of all kinematics
    /// </summary>
    public sealed class KinematicsBuilder
    {
        /// <summary>
        /// Names of supported kinematics
        /// </summary>
        enum KinematicsNames
        {
            ROBOT,
            EASYS,
            EBSYS,
            ECSYS,
            EDSYS,
            EESYS,
            EFSYS,
            ERSYS
        }

        /// <summary>
        /// Build model of kinematics
        /// </summary>
        /// <returns>Created instances</returns>
        public static Kinematics[] CreateKinematics()
        {
            // Liste kann evtl. noch länger sein (zur Zeit 7 definiert, eigentlich 9 vorstellbar)
            // möglich wären auch weniger
            ExternalKinematikTypes[] kins = RobotVariables.Instance.ExtKinematiks;

            // The first pass only counts entries to size the array; the extra slot is for ROBOT.
            int len = 0;
            for(int i = 0; i < kins.Length; i++)
            {
                if(kins[i] != ExternalKinematikTypes.NONE)
                    len++;
            }

            Kinematics[] ret = new Kinematics[len + 1];

            ret[0] = new Kinematics(KinematicsNames.ROBOT.ToString());
            ret[0].KinematicsType = KinematicsTypes.Robot;
            ret[0].SetExternal(false);
            ret[0].SetValid(true);

            // die externen Kinematiken von 1 bis ??? (weniger also 7)
            int cnt = 1;
            for(int i = 0; i < kins.Length; i++)
            {
                if(kins[i] != ExternalKinematikTypes.NONE)
                {
                    ret[cnt] = new Kinematics(kins[i].ToString());
                    // The index comes from the position i, not from cnt. For example, kins =
                    // [NONE, EASYS] gives EASYS the index "ET2", so gaps keep the controller's
                    // numbering.
                    ret[cnt].krcExternalKinematicsIndex = string.Format("ET{0}", i + 1);
                    // ERSYS becomes a RobRoot kinematics; every other external type becomes Base.
                    ret[cnt].KinematicsType = (kins[i] == ExternalKinematikTypes.ERSYS) ? KinematicsTypes.RobRoot : KinematicsTypes.Base;
                    ret[cnt].SetExternal(true);
                    ret[cnt].SetValid(true);
                    cnt++;
                }
            }

            // Robot with a maxiumum of 6 axes - will be ignore if it's 0
            for(int i = 0; i < ret.Length; i++)
                ReadKinematics(ret[i]);

            return ret;
        }

        /// <summary>
        /// Chooses the reader by KinematicsType, so KinematicsType must be set before this call.
        /// </summary>
        public static void ReadKinematics(Kinematics kin)
        {
            if(kin.KinematicsType == KinematicsTypes.Robot)
                ReadRobotKinematics(kin);
            else
                ReadExternalKinematics(kin);
        }

        private KinematicsBuilder()
        {
        }

        /// <summary>
        /// A null kinematics is ignored.
        /// </summary>
        static void ReadExternalKinematics(Kinematics kin)
        {
            if(kin == null)
                return;

            //Kinematik Bezeichnung ${ET?}_NAME[]
            string name = string.Format("${0}_NAME[]", kin.krcExternalKinematicsIndex);
            kin.Description = RobotVariables.KRLVariables[name].ConvertToString(false);

            // Relationen 
            // TA1KR
            // TA2A1
            // TA3A2
            // TFLA3
            // TPINFL
            // ${ET?}_AX
            string assoc = string.Format("${0}_AX", kin.krcExternalKinematicsIndex);
            ET_AX axNames = RobotVariables.Instance.GetET_AX(assoc);

            // Each link depends on the one before it: A2 is read only if A1 is set, and A3 only if
            // A2 is set. TFLA3 and TPINFL, which carry no axis, are added whenever A1 is set. For
            // example, TR_A1 = E1 with TR_A2 = NONE gives TA1KR, TFLA3 and TPINFL.
            if(axNames.TR_A1 != ExternalAxes.NONE)
            {
                // Unlike the robot links, these are added only to the kinematics' descendents, not
                // to the axis's antecendents.
                KinematicsLink kl = new KinematicsLink("TA1KR", kin, AxesBuilder.CreateAxis(axNames.TR_A1.ToString()));
                kin.descendents.Add(kl);

                if(axNames.TR_A2 != ExternalAxes.NONE)
                {
                    kl = new KinematicsLink("TA2A1", kin, AxesBuilder.CreateAxis(axNames.TR_A2.ToString()));
                    kin.descendents.Add(kl);

                    if(axNames.TR_A3 != ExternalAxes.NONE)
                    {
                        kl = new KinematicsLink("TA3A2", kin, AxesBuilder.CreateAxis(axNames.TR_A3.ToString()));
                        kin.descendents.Add(kl);
                    }
                }

                kl = new KinematicsLink("TFLA3", kin, null);
                kin.descendents.Add(kl);
                kl = new KinematicsLink("TPINFL", kin, null);
                kin.descendents.Add(kl);
            }

        }

        static void ReadRobotKinematics(Kinematics kin)
        {
            // A count of 0 adds no links.
            int robAxes = RobotVariables.Instance.RobotAxesCount;   // 1 ... 6

            for(int i = 0; i < robAxes; i++)
            {
                // Relationen 
                // TA2A1, TA3A2, ...
                string assoc = string.Format("TA{0}A{1}", i + 2, i + 1);
                Axis axis = AxesBuilder.CreateAxis(string.Format("A{0}", i + 1));
                KinematicsLink tl = new KinematicsLink(assoc, kin, axis);
                kin.descendents.Add(tl);
                // The link is recorded on both sides, so the axis can reach its kinematics through
                // its antecendents.
                axis.antecendents.Add(tl);
            }
        }
    }
}
