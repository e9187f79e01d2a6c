/*
 * Reads controller variables through RobotImpl's KRL variable table and converts their values into
 * model types. Each of $POS_ACT, $AXIS_ACT, $AXIS_INC and $LOOP_AXIS_INC has a nested wrapper,
 * created on first access, that binds to the variable's VariableInfo. The wrapper forwards Changed
 * subscriptions and Refresh calls to it and decodes the current struct value on every read. The
 * other properties and methods look their variable up again on each call and convert arrays,
 * structs and integers without caching. The Value getters here do not call Refresh themselves, so
 * a caller wanting a fresh reading refreshes first.
 */
using System;
using BelneVel.KRCModel.Robot;
using BelneVel.KRCModel.Robot.Variables;
using BelneVel.KRLDom;

namespace BelneVel.KinematicsModel.Implementation
{
    /// <summary>
    /// Class of external - to robot controller - robot variables.
    /// </summary>
    public sealed class RobotVariables
    {
        /// <summary>
        /// Every access goes through RobotImpl.Instance, so the table used is whichever one that
        /// singleton holds at the moment of the call.
        /// </summary>
        static internal IKRLVariables KRLVariables
        {
            get
            {
                return RobotImpl.Instance.KRLVariables;
            }
        }

        private PosActInfo posAct;
        /// <summary>
        /// Returns information about actual position variable $POS_ACT.
        /// </summary>
        public PosActInfo PosAct
        {
            get
            {
                // The wrapper is made once and then reused. Handlers added to its Changed event
                // and the VariableInfo it bound therefore stay tied to one object per
                // RobotVariables instance.
                if (posAct == null)
                {
                    posAct = new PosActInfo();
                }
                return posAct;
            }
        }


        /// <summary>
        /// Represents the $POS_ACT - actual cartesian position.
        /// </summary>
        public class PosActInfo
        {
            /// <summary>
            /// This initializer looks up $POS_ACT when the wrapper is constructed, so the variable
            /// table must be reachable by the first read of PosAct.
            /// </summary>
            private VariableInfo posActInfo = KRLVariables["$POS_ACT"];
            internal PosActInfo()
            {
                
            }

            /// <summary>
            /// Handlers go straight onto the VariableInfo's event and this wrapper keeps no list of
            /// its own, so removing a handler needs the same delegate that was added.
            /// </summary>
            public event EventHandler Changed
            {
                add
                {
                    posActInfo.Changed += value;
                }
                remove
                {
                    posActInfo.Changed -= value;
                }
            }

            /// <summary>
            /// Refresh is passed straight to the bound VariableInfo. The Value getter below only
            /// decodes whatever ADSValue holds at that moment.
            /// </summary>
            public void Refresh()
            {
                posActInfo.Refresh();
            }

            /// <summary>
            /// Value of variable $POS_ACT.
            /// </summary>
            public E6Pos Value
            {
                get
                {
                    // The variable's value must be a struct. Fields are matched by name, so their
                    // order does not matter; unknown names are skipped, and missing ones keep what
                    // the E6Pos constructor set.
                    StructValue structValue = posActInfo.ADSValue as StructValue;
                    E6Pos pos = new E6Pos(false);
                    for (int i = 0; i < structValue.Fields.Length; i++)
                    {
                        StructField field = structValue.Fields[i];
                        string key = field.Name;
                        switch (key)
                        {
                            case "X":
                                pos.X = (double)field.Value.Value;
                                break;
                            case "Y":
                                pos.Y = (double)field.Value.Value;
                                break;
                            case "Z":
                                pos.Z = (double)field.Value.Value;
                                break;
                            case "A":
                                pos.A = (double)field.Value.Value;
                                break;
                            case "B":
                                pos.B = (double)field.Value.Value;
                                break;
                            case "C":
                                pos.C = (double)field.Value.Value;
                                break;
                            case "S":
                                // S and T must arrive as boxed ints, and every other matched field
                                // as a boxed double, because unboxing casts need the exact stored
                                // type.
                                pos.Status = (int)field.Value.Value;
                                break;
                            case "T":
                                pos.Turn = (int)field.Value.Value;
                                break;
                            case "E1":
                                pos.E1 = (double)field.Value.Value;
                                break;
                            case "E2":
                                pos.E2 = (double)field.Value.Value;
                                break;
                            case "E3":
                                pos.E3 = (double)field.Value.Value;
                                break;
                            case "E4":
                                pos.E4 = (double)field.Value.Value;
                                break;
                            case "E5":
                                pos.E5 = (double)field.Value.Value;
                                break;
                            case "E6":
                                pos.E6 = (double)field.Value.Value;
                                break;
                        }
                    }
                    return pos;
                }
            }
        }

        private AxisActInfo axisAct;
        /// <summary>
        /// Returns information about actual axis variable $AXIS_ACT.
        /// </summary>
        public AxisActInfo AxisAct
        {
            get
            {
                // Same create-once pattern as PosAct: one AxisActInfo bound to $AXIS_ACT per
                // RobotVariables instance.
                if (axisAct == null)
                {
                    axisAct = new AxisActInfo();
                }
                return axisAct;
            }
        }

        /// <summary>
        /// Represents the $AXIS_ACT - actual axes positions.
        /// </summary>
        public class AxisActInfo
        {
            /// <summary>
            /// Binds $AXIS_ACT when the wrapper is constructed, which is on the first read of
            /// AxisAct.
            /// </summary>
            private VariableInfo axisActInfo = KRLVariables["$AXIS_ACT"];
            internal AxisActInfo()
            {
            }

            /// <summary>
            /// Returns the value of axes indicated by name.
            /// </summary>
            /// <param name="name">
            /// Must be in A1..6, E1..6.
            /// </param>
            /// <returns>
            /// Returns the value for axes.
            /// </returns>
            public double this[string name]
            {
                get
                {
                    // The name must be exactly two characters and start with upper-case A or E,
                    // checked case-sensitively. So "a1", "A10" and "X1" all throw
                    // ArgumentOutOfRangeException.
                    if ((name.Length != 2) || (!name.StartsWith("A") && !name.StartsWith("E")))
                        throw new ArgumentOutOfRangeException("name", name, "Not in A1..A6, E1..E6");
                    // A non-digit such as "Ax" throws FormatException.
                    int num = int.Parse(name[1].ToString()) - 1;
                    // The digit becomes a zero-based slot from 0 to 5. "A0" gives -1 and "A7"
                    // gives 6, and both throw.
                    if ((num < 0) || (num > 5))
                        throw new ArgumentOutOfRangeException("name", name, "Not in A1..A6, E1..E6");
                    // External axes follow the six robot axes, so "A2" maps to slot 1 and "E2" to
                    // 1 + 6 = 7.
                    if (name.StartsWith("E"))
                        num += 6;
                    // Unlike Value, this picks the field by position rather than by name. It
                    // therefore depends on the struct listing A1 to A6 and then E1 to E6 in that
                    // order, and each field must hold a boxed double.
                    StructValue structValue = axisActInfo.ADSValue as StructValue;
                    return (double)structValue.Fields[num].Value.Value;
                }
            }

            /// <summary>
            /// Event is raised if value of variable changes.
            /// </summary>
            public event EventHandler Changed
            {
                add
                {
                    axisActInfo.Changed += value;
                }
                remove
                {
                    axisActInfo.Changed -= value;
                }
            }

            public void Refresh()
            {
                axisActInfo.Refresh();
            }

            /// <summary>
            /// Value of variable $AXIS_ACT.
            /// </summary>
            public E6Axis Value
            {
                get
                {
                    // Decodes by name into E6Axis in the same way as PosAct's Value. All twelve
                    // matched fields must be boxed doubles, and missing ones keep the default
                    // E6Axis value.
                    StructValue structValue = axisActInfo.ADSValue as StructValue;

                    E6Axis axis = new E6Axis();
                    for (int i = 0; i < structValue.Fields.Length; i++)
                    {
                        StructField field = structValue.Fields[i];
                        string key = field.Name;
                        switch (key)
                        {
                            case "A1":
                                axis.A1 = (double)field.Value.Value;
                                break;
                            case "A2":
                                axis.A2 = (double)field.Value.Value;
                                break;
                            case "A3":
                                axis.A3 = (double)field.Value.Value;
                                break;
                            case "A4":
                                axis.A4 = (double)field.Value.Value;
                                break;
                            case "A5":
                                axis.A5 = (double)field.Value.Value;
                                break;
                            case "A6":
                                axis.A6 = (double)field.Value.Value;
                                break;
                            case "E1":
                                axis.E1 = (double)field.Value.Value;
                                break;
                            case "E2":
                                axis.E2 = (double)field.Value.Value;
                                break;
                            case "E3":
                                axis.E3 = (double)field.Value.Value;
                                break;
                            case "E4":
                                axis.E4 = (double)field.Value.Value;
                                break;
                            case "E5":
                                axis.E5 = (double)field.Value.Value;
                                break;
                            case "E6":
                                axis.E6 = (double)field.Value.Value;
                                break;
                        }
                    }
                    return axis;
                }
            }
        }

        private AxisIncInfo axisInc;
        /// <summary>
        /// Returns information about axis movements per IPO step $AXIS_INC.
        /// </summary>
        public AxisIncInfo AxisIncrement
        {
            get
            {
                // Created once on first access and bound to $AXIS_INC, then reused.
                if (axisInc == null)
                {
                    axisInc = new AxisIncInfo();
                }
                return axisInc;
            }
        }

        /// <summary>
        /// Represents the $AXIS_INC - axes movements per IPO step.
        /// </summary>
        public class AxisIncInfo
        {
            private VariableInfo axisIncInfo = KRLVariables["$AXIS_INC"];
            internal AxisIncInfo()
            {
            }

            /// <summary>
            /// Returns the value of axes indicated by name.
            /// </summary>
            /// <param name="name">
            /// Must be in I1..6, E1..6.
            /// </param>
            /// <returns>
            /// Returns the value for axes.
            /// </returns>
            public double this[string name]
            {
                get
                {
                    if ((name.Length != 2) || (!name.StartsWith("I") && !name.StartsWith("E")))
                        throw new ArgumentOutOfRangeException("name", name, "Not in I1..I6, E1..E6");
                    int num = int.Parse(name[1].ToString()) - 1;
                    if ((num < 0) || (num > 5))
                        throw new ArgumentOutOfRangeException("name", name, "Not in I1..I6, E1..E6");
                    if (name.StartsWith("E"))
                        num += 6;
                    StructValue structValue = axisIncInfo.ADSValue as StructValue;
                    // The field is unboxed as int, so each increment must be stored as a boxed
                    // int. The result then widens to double for the return type, so 12 becomes
                    // 12.0. As with AxisAct, the slot depends on field order.
                    return (int)structValue.Fields[num].Value.Value;
                }
            }

            /// <summary>
            /// Event is raised if value of variable changes.
            /// </summary>
            public event EventHandler Changed
            {
                add
                {
                    axisIncInfo.Changed += value;
                }
                remove
                {
                    axisIncInfo.Changed -= value;
                }
            }

            public void Refresh()
            {
                axisIncInfo.Refresh();
            }

            /// <summary>
            /// Value of variable $AXIS_INC.
            /// </summary>
            public E6Increment Value
            {
                get
                {
                    StructValue structValue = axisIncInfo.ADSValue as StructValue;

                    // Decoded by name like the other Value getters, except that every matched
                    // field is unboxed as int into E6Increment.
                    E6Increment increments = new E6Increment();
                    for (int i = 0; i < structValue.Fields.Length; i++)
                    {
                        StructField field = structValue.Fields[i];
                        string key = field.Name;
                        switch (key)
                        {
                            case "I1":
                                increments.I1 = (int)field.Value.Value;
                                break;
                            case "I2":
                                increments.I2 = (int)field.Value.Value;
                                break;
                            case "I3":
                                increments.I3 = (int)field.Value.Value;
                                break;
                            case "I4":
                                increments.I4 = (int)field.Value.Value;
                                break;
                            case "I5":
                                increments.I5 = (int)field.Value.Value;
                                break;
                            case "I6":
                                increments.I6 = (int)field.Value.Value;
                                break;
                            case "E1":
                                increments.E1 = (int)field.Value.Value;
                                break;
                            case "E2":
                                increments.E2 = (int)field.Value.Value;
                                break;
                            case "E3":
                                increments.E3 = (int)field.Value.Value;
                                break;
                            case "E4":
                                increments.E4 = (int)field.Value.Value;
                                break;
                            case "E5":
                                increments.E5 = (int)field.Value.Value;
                                break;
                            case "E6":
                                increments.E6 = (int)field.Value.Value;
                                break;
                        }
                    }
                    return increments;
                }
            }
        }

        private LoopAxisIncInfo loopAxisIncInfo;

        /// <summary>
        /// Returns information about axis movements per IPO step $LOOP_AXIS_INC.
        /// </summary>
        public LoopAxisIncInfo LoopAxisInc
        {
            get
            {
                if (loopAxisIncInfo == null)
                {
                    loopAxisIncInfo = new LoopAxisIncInfo();
                }
                return loopAxisIncInfo;
            }
        }

        /// <summary>
        /// Represents the $LOOP_AXIS_INC - axes movements per IPO step are the difference between IPO and IPO_FINE.
        /// </summary>
        public class LoopAxisIncInfo
        {
            /// <summary>
            /// Binds $LOOP_AXIS_INC when the wrapper is constructed, on the first read of
            /// LoopAxisInc.
            /// </summary>
            private VariableInfo loopAxisIncInfo = KRLVariables["$LOOP_AXIS_INC"];
            internal LoopAxisIncInfo()
            {
            }

            /// <summary>
            /// Event is raised if value of variable changes.
            /// </summary>
            public event EventHandler Changed
            {
                add
                {
                    loopAxisIncInfo.Changed += value;
                }
                remove
                {
                    loopAxisIncInfo.Changed -= value;
                }
            }

            public void Refresh()
            {
                loopAxisIncInfo.Refresh();
            }

            /// <summary>
            /// Value of variable $LOOP_AXIS_INC.
            /// </summary>
            public int[] Value
            {
                get
                {
                    StructValue structValue = loopAxisIncInfo.ADSValue as StructValue;

                    // Gives one int per struct field in field order, so the array length equals
                    // the field count and field names are ignored. Every field must hold a boxed
                    // int.
                    int[] axisInc = new int[structValue.Fields.Length];
                    for (int i = 0; i < structValue.Fields.Length; i++)
                    {
                        StructField field = structValue.Fields[i];
                        axisInc[i] = (int)field.Value.Value;
                    }
                    return axisInc;
                }
            }

            /// <summary>
            /// Get loop axis increment for channel
            /// </summary>
            /// <param name="channel">
            /// Index of loop (0 based).
            /// </param>
            public int this[int channel]
            {
                get
                {
                    // Channels are zero-based here, but loop field names are one-based: channel 0
                    // reads LOOP1 and channel 2 reads LOOP3.
                    string index = "LOOP" + (channel + 1).ToString();
                    StructValue structValue = loopAxisIncInfo.ADSValue as StructValue;
                    int retVal;
                    // The name lookup and the unboxing share one catch-all. A missing LOOP field,
                    // a value that is not an int, or any other failure returns int.MaxValue
                    // instead of throwing.
                    try
                    {
                        retVal = (int)structValue[index].Value;
                    }
                    catch
                    {
                        retVal = int.MaxValue;
                    }
                    return retVal;
                }
            }
        }


        public int RobotAxesCount
        {
            get
            {
                // Read from the controller on every call with no caching; ConvertToInt32 on the
                // VariableInfo does the conversion.
                return KRLVariables["$NUM_AX"].ConvertToInt32(false);
            }
        }

        public int ExternalAxesCount
        {
            get
            {
                // Like RobotAxesCount, this is read anew on every call from $EX_AX_NUM.
                return KRLVariables["$EX_AX_NUM"].ConvertToInt32(false);
            }
        }

        public AxisTypes[] AxisTypes
        {
            get
            {
                // The value must be an ArrayValue. Its Count sets the result length, and each
                // element's value is cast straight to AxisTypes.
                ADSValue value = KRLVariables["$AXIS_TYPE[]"].ADSValue;
                ArrayValue arrayValue = value as ArrayValue;
                AxisTypes[] axisTypes = new AxisTypes[arrayValue.Count];
                for (int i = 0; i < arrayValue.Count; i++)
                {
                    axisTypes[i] = (AxisTypes)arrayValue[i].Value;
                }
                return axisTypes;
            }
        }
        
        public LoopTypes[] LoopTypes
        {
            get
            {
                // Same array pattern as AxisTypes: one LoopTypes entry per element, in element
                // order.
                ADSValue value = KRLVariables["$LOOP_TYPE[]"].ADSValue;
                ArrayValue arrayValue = value as ArrayValue;
                LoopTypes[] loopTypes = new LoopTypes[arrayValue.Count];
                for (int i = 0; i < arrayValue.Count; i++)
                {
                    loopTypes[i] = (LoopTypes)arrayValue[i].Value;
                }
                return loopTypes;
            }
        }
        
        public int[] MasterLoops
        {
            get
            {
                // Each element must hold a boxed int; the result keeps the controller's element
                // order.
                ADSValue value = KRLVariables["$MASTER_LOOP[]"].ADSValue;
                ArrayValue arrayValue = value as ArrayValue;
                int[] masterLoops = new int[arrayValue.Count];
                for (int i = 0; i < arrayValue.Count; i++)
                {
                    masterLoops[i] = (int)arrayValue[i].Value;
                }
                return masterLoops;
            }
        }

        public int[] DseChannels
        {
            get
            {
                // Same as MasterLoops: one boxed int per array element, kept in order.
                ADSValue value = KRLVariables["$DSECHANNEL[]"].ADSValue;
                ArrayValue arrayValue = value as ArrayValue;
                int[] dseChannels = new int[arrayValue.Count];
                for (int i = 0; i < arrayValue.Count; i++)
                {
                    dseChannels[i] =  (int)arrayValue[i].Value;
                }
                return dseChannels;
            }
        }

        public ExternalKinematikTypes[] ExtKinematiks
        {
            get
            {
                // $EX_KIN must be a struct; the result has one slot per field, in field order.
                ADSValue value = KRLVariables["$EX_KIN"].ADSValue;
                StructValue structValue = value as StructValue;

                ExternalKinematikTypes[] kinematicTypes = new ExternalKinematikTypes[structValue.Fields.Length];
                for (int i = 0; i < structValue.Fields.Length; i++)
                {
                    // Here the field's Value object is turned into text and matched exactly, case
                    // included, against '#'-prefixed names, so "#EASYS" gives EASYS. Any other
                    // text leaves that slot at the enum's default value.
                    switch (structValue.Fields[i].Value.ToString())
                    {
                        case "#NONE":
                            kinematicTypes[i] = ExternalKinematikTypes.NONE;
                            break;
                        case "#EASYS":
                            kinematicTypes[i] = ExternalKinematikTypes.EASYS;
                            break;
                        case "#EBSYS":
                            kinematicTypes[i] = ExternalKinematikTypes.EBSYS;
                            break;
                        case "#ECSYS":
                            kinematicTypes[i] = ExternalKinematikTypes.ECSYS;
                            break;
                        case "#EDSYS":
                            kinematicTypes[i] = ExternalKinematikTypes.EDSYS;
                            break;
                        case "#EESYS":
                            kinematicTypes[i] = ExternalKinematikTypes.EESYS;
                            break;
                        case "#EFSYS":
                            kinematicTypes[i] = ExternalKinematikTypes.EFSYS;
                            break;
                        case "#ERSYS":
                            kinematicTypes[i] = ExternalKinematikTypes.ERSYS;
                            break;
                    }
                }
                return kinematicTypes;
            }
        }

        /// <summary>
        /// Kinematics reads and subscribes to $POS_ACT through this shared instance, so all of them
        /// use its single PosAct wrapper.
        /// </summary>
        public static RobotVariables Instance = new RobotVariables();

        public Frame GetFrame(string name)
        {
            // Looks up the named variable, which must hold a struct, and converts it with
            // KRLConverter. The ADSValue is used as it stands, without a refresh.
            return KRLConverter.ConvertToFrame(KRLVariables[name].ADSValue);
        }

        public ET_AX GetET_AX(string name)
        {
            // Same lookup as GetFrame, but converted with ConvertToET_AX, so every field must
            // parse as an ExternalAxes name.
            return KRLConverter.ConvertToET_AX(KRLVariables[name].ADSValue);
        }
    }
}
