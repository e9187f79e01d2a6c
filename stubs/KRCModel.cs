// Stand-in for the maker's BelneVel.KRCModel library (the robot connection and its variable
// table), which cannot be had here, and for the robot controller behind it, a device that is not
// rebuilt: the variable table is loaded once from a KRL data file, the one the environment
// variable KRC_DATA names, else robot.dat beside the program, and Write changes a variable as
// the running robot would.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;
using BelneVel.KRCModel.Robot.Variables;
using BelneVel.KRLDom;

namespace BelneVel.KRCModel.Robot
{
    /// <summary>
    /// The connection to the robot controller.
    /// </summary>
    public class RobotImpl
    {
        public static readonly RobotImpl Instance = new RobotImpl();

        readonly KRLVariableTable variables;

        RobotImpl()
        {
            string path = Environment.GetEnvironmentVariable("KRC_DATA");
            if (string.IsNullOrEmpty(path))
                path = Path.Combine(AppContext.BaseDirectory, "robot.dat");
            variables = new KRLVariableTable(path);
        }

        /// <summary>
        /// The controller's variable table.
        /// </summary>
        public KRLVariableTable KRLVariables
        {
            get { return variables; }
        }
    }
}

namespace BelneVel.KRCModel.Robot.Variables
{
    public interface IKRLVariables
    {
        /// <summary>
        /// Looks the variable up and reads its current value.
        /// </summary>
        VariableInfo this[string name] { get; }
    }

    /// <summary>
    /// The controller's variables, read from a KRL data file: one NAME=VALUE a line, ';' starts a
    /// comment. NAME[n]=VALUE sets element n of the array read as NAME[]; NAME[n,]="text" sets row
    /// n of the char array read as NAME[,].
    /// </summary>
    public class KRLVariableTable : IKRLVariables
    {
        static readonly Regex element = new Regex(@"^(.+)\[(\d+)(,?)\]$");

        readonly Dictionary<string, ADSValue> values = new Dictionary<string, ADSValue>();
        readonly List<VariableInfo> watched = new List<VariableInfo>();

        internal KRLVariableTable(string path)
        {
            string[] lines = File.ReadAllLines(path);
            for (int i = 0; i < lines.Length; i++)
            {
                string line = StripComment(lines[i]).Trim();
                if (line.Length == 0)
                    continue;
                int equals = line.IndexOf('=');
                if (equals < 1)
                    throw new FormatException(string.Format("{0}({1}): NAME=VALUE expected", path, i + 1));
                Assign(line.Substring(0, equals).Trim(), line.Substring(equals + 1));
            }
        }

        public VariableInfo this[string name]
        {
            get { return new VariableInfo(this, name); }
        }

        /// <summary>
        /// Changes a variable as the running robot would, with the syntax of a data-file line
        /// (a struct value sets the fields it names); the variable's monitors read it and report
        /// the change.
        /// </summary>
        public void Write(string name, string krlValue)
        {
            string key = Assign(name.Trim(), krlValue);
            foreach (VariableInfo info in watched.ToArray())
            {
                if (info.Name == key)
                    info.Report();
            }
        }

        internal ADSValue Read(string name)
        {
            ADSValue value;
            values.TryGetValue(name, out value);
            return value;
        }

        internal void Watch(VariableInfo info, bool on)
        {
            if (on)
                watched.Add(info);
            else
                watched.Remove(info);
        }

        /// <summary>
        /// Stores the value and returns the name under which the variable is read.
        /// </summary>
        string Assign(string name, string krlValue)
        {
            ADSValue value = ADSValue.Parse(krlValue);
            Match match = element.Match(name);
            if (!match.Success)
            {
                values[name] = Merge(Read(name), value);
                return name;
            }

            string key = match.Groups[1].Value + (match.Groups[3].Value.Length > 0 ? "[,]" : "[]");
            int index = int.Parse(match.Groups[2].Value, CultureInfo.InvariantCulture) - 1;
            ADSValue old = Read(key);
            ArrayList elements = old == null ? new ArrayList() : new ArrayList((ArrayList)old.Value);
            while (elements.Count <= index)
                elements.Add(null);
            elements[index] = value;
            values[key] = new ArrayValue(elements);
            return key;
        }

        /// <summary>
        /// A struct written over a struct keeps the fields that the new value does not name.
        /// </summary>
        static ADSValue Merge(ADSValue old, ADSValue value)
        {
            StructValue oldStruct = old as StructValue;
            StructValue newStruct = value as StructValue;
            if (oldStruct == null || newStruct == null)
                return value;

            List<StructField> fields = new List<StructField>(oldStruct.Fields);
            foreach (StructField field in newStruct.Fields)
            {
                int index = fields.FindIndex(f => f.Name == field.Name);
                if (index < 0)
                    fields.Add(field);
                else
                    fields[index] = field;
            }
            return new StructValue(fields.ToArray());
        }

        static string StripComment(string line)
        {
            bool inString = false;
            for (int i = 0; i < line.Length; i++)
            {
                if (line[i] == '"')
                    inString = !inString;
                else if (line[i] == ';' && !inString)
                    return line.Substring(0, i);
            }
            return line;
        }
    }

    /// <summary>
    /// One variable of the controller, with the value last read.
    /// </summary>
    public class VariableInfo
    {
        readonly KRLVariableTable table;
        internal readonly string Name;
        ADSValue adsValue;
        EventHandler changed;

        internal VariableInfo(KRLVariableTable table, string name)
        {
            this.table = table;
            this.Name = name;
            Refresh();
        }

        /// <summary>
        /// The value last read; null when the controller has no such variable.
        /// </summary>
        public ADSValue ADSValue
        {
            get { return adsValue; }
        }

        public object RawValue
        {
            get { return adsValue == null ? null : adsValue.Value; }
        }

        public void Refresh()
        {
            adsValue = table.Read(Name);
        }

        /// <summary>
        /// Raised when the variable changes; a handler just added is told the current value once,
        /// as the controller's first monitoring cycle does.
        /// </summary>
        public event EventHandler Changed
        {
            add
            {
                if (changed == null)
                    table.Watch(this, true);
                changed += value;
                Refresh();
                value(this, EventArgs.Empty);
            }
            remove
            {
                changed -= value;
                if (changed == null)
                    table.Watch(this, false);
            }
        }

        internal void Report()
        {
            Refresh();
            changed(this, EventArgs.Empty);
        }

        public int ConvertToInt32(bool refresh)
        {
            if (refresh)
                Refresh();
            return Convert.ToInt32(RawValue, CultureInfo.InvariantCulture);
        }

        public string ConvertToString(bool refresh)
        {
            if (refresh)
                Refresh();
            return Convert.ToString(RawValue, CultureInfo.InvariantCulture);
        }
    }
}
