namespace BelneVel.KinematicsModel
{
    /// <summary>
    /// Represents a tool or base data.
    /// </summary>
    public class ToolBaseData
    {
        private int index;
        private Frame data;
        private string name;
        private ToolBaseTypes type;

        public ToolBaseData()
        {
            // Index -1 means not yet assigned; a defined entry is expected to set a real index.
            index = -1;
            name = "";
            type = ToolBaseTypes.None;
        }

        /// <summary>
        /// Gets the index of the tool or base data.
        /// </summary>
        public int Index
        {
            get
            {
                return index;
            }
            set
            {
                index = value;
            }
        }

        /// <summary>
        /// Gets the calibrated frame of the tool or base.
        /// </summary>
        public Frame Data
        {
            get { return data; }
            set { data = value; }
        }

        /// <summary>
        /// Gets the name of the tool or base data.
        /// </summary>
        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        /// <summary>
        /// Gets the type of the tool or base data.
        /// </summary>
        public ToolBaseTypes Type
        {
            get { return type; }
            set { type = value; }
        }

        /// <summary>
        /// Returns true if tool or base data is defined.
        /// </summary>
        public bool IsDefined
        {
            get
            {
                // Whether an entry is defined depends only on Type, so setting Index, Name or Data
                // alone does not make it defined.
                if (Type == ToolBaseTypes.None)
                {
                    return false;
                }
                return true;
            }
        }
    }
}
