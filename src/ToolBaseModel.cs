/*
 * Keeps one shared model of the robot's tool and base tables, filled from controller variables. On
 * creation it sizes both arrays from MAX_TOOL and MAX_BASE and fills them with empty ToolBaseData
 * entries. Subscribing to ToolChanged or BaseChanged hooks four variable Changed events for that
 * table. Their handlers write names, types, frames and the active index into the shared arrays and
 * fields. Each public event fires only once four updates have been counted for its table.
 */
using System;
using System.Collections;
using BelneVel.KRLDom;
using BelneVel.KRCModel.Robot;
using BelneVel.KRCModel.Robot.Variables;

namespace BelneVel.KinematicsModel {
	/// <summary>
	/// Holds data from TOOL_DATA, BASE_DATA...
	/// </summary>
	public class ToolBaseModel {
		/// <summary>
		/// Created when the type is first used, which runs the field initializers below and looks
		/// up all eight controller variables before the constructor body.
		/// </summary>
		public readonly static ToolBaseModel Instance = new ToolBaseModel ();

		/// <summary>
		/// TOOL_DATA on robot, read only
		/// </summary>
		ToolBaseData [] tools;
		/// <summary>
		/// BASE_DATA on robot, read only
		/// </summary>
		ToolBaseData [] bases;
		/// <summary>
		/// Raw active numbers from the controller, 1 based; they stay 0 until the first $ACT_TOOL
		/// or $ACT_BASE update, so CurrentTool and CurrentBase return null until then.
		/// </summary>
		int currentToolIndex;
		int currentBaseIndex;

		VariableInfo infoActTool = RobotImpl.Instance.KRLVariables ["$ACT_TOOL"];
		VariableInfo infoToolName = RobotImpl.Instance.KRLVariables ["TOOL_NAME[,]"];
		VariableInfo infoToolType = RobotImpl.Instance.KRLVariables ["TOOL_TYPE[]"];
		VariableInfo infoToolData = RobotImpl.Instance.KRLVariables ["TOOL_DATA[]"];

		VariableInfo infoActBase = RobotImpl.Instance.KRLVariables ["$ACT_BASE"];
		VariableInfo infoBaseName = RobotImpl.Instance.KRLVariables ["BASE_NAME[,]"];
		VariableInfo infoBaseType = RobotImpl.Instance.KRLVariables ["BASE_TYPE[]"];
		VariableInfo infoBaseData = RobotImpl.Instance.KRLVariables ["BASE_DATA[]"];

		ToolBaseModel () {
			CreateTools ();
			CreateBases ();
		}
		/// <summary>
		/// Any failure in the lookup or in int.Parse falls back to 16; the finally block then
		/// allocates and fills the array either way, so every slot holds a non-null ToolBaseData.
		/// </summary>
		void CreateTools () {
			int maxTool = 0;
			try {
				maxTool = int.Parse (RobotImpl.Instance.KRLVariables ["MAX_TOOL"].RawValue.ToString ());
			} catch {
				maxTool = 16;	// default 
			} finally {
				tools = new ToolBaseData [maxTool];
				for (int i=0; i < tools.Length; i ++)
					tools [i] = new ToolBaseData ();
			}
		}
		/// <summary>
		/// Same scheme as CreateTools, with 32 as the fallback size.
		/// </summary>
		void CreateBases () {
			int maxBase = 0;
			try {
				maxBase = int.Parse (RobotImpl.Instance.KRLVariables ["MAX_BASE"].RawValue.ToString ());
			} catch {
				maxBase = 32;	// default 
			} finally {
				bases = new ToolBaseData [maxBase];
				for (int i=0; i < bases.Length; i ++)
					bases [i] = new ToolBaseData ();
			}
		}
		/// <summary>
		/// Example: a $ACT_TOOL of 3 yields tools[2]; 0 or a negative value yields null.
		/// </summary>
		public ToolBaseData CurrentTool {
			get { 
				// current tool index 1 based, in tools array 0 based --> index must be decreased by one
				return currentToolIndex < 1 ? null : tools [currentToolIndex - 1]; 
			}
		}
		public ToolBaseData CurrentBase {
			get { 
				// current base index 1 based, in bases array 0 based --> index must be decreased by one
				return currentBaseIndex < 1 ? null : bases [currentBaseIndex - 1]; 
			}
		}
		/// <summary>
		/// Returns the live arrays, so callers see later updates in place.
		/// </summary>
		public ToolBaseData [] Tools {
			get { return tools; }
		}
		public ToolBaseData [] Bases {
			get { return bases; }
		}

		#region Event handling
		private event EventHandler toolChangedEvent = null;
		private int infoCounterTool = 0;

		void RaiseToolChanged () {
			// The counter is never reset, even after all handlers are removed. Example: updates
			// one to three set it to 1, 2 and 3 without raising; the fourth reaches 4 and raises,
			// and Math.Min holds it at 4, so every later update raises too. The four updates may
			// all come from the same variable.
			infoCounterTool = Math.Min (infoCounterTool + 1, 4);
			if ((toolChangedEvent != null) && 
				(infoCounterTool == 4)) {
				toolChangedEvent (this, EventArgs.Empty);
			}
		}
		/// <summary>
		/// Add event handler to get notified about tool change of any kind, e.g. measured, teach, mastering...
		/// </summary>
		public event EventHandler ToolChanged {
			add {
				// The first subscriber is not called at once; it waits for RaiseToolChanged.
				if (toolChangedEvent == null) {
					toolChangedEvent += value;
					infoActTool.Changed += new EventHandler (OnActToolChanged);
					infoToolName.Changed += new EventHandler (OnToolNameChanged);
					infoToolType.Changed += new EventHandler (OnToolTypeChanged);
					infoToolData.Changed += new EventHandler (OnToolDataChanged);
				} else {
					toolChangedEvent += value;
					// Later subscribers are called at once, even if no update has arrived yet.
					value (this, EventArgs.Empty);
				}
			}
			remove {
				toolChangedEvent -= value;
				// Removing with new delegates works because delegates for the same method and
				// target compare equal.
				if (toolChangedEvent == null) {
					infoActTool.Changed -= new EventHandler (OnActToolChanged);
					infoToolName.Changed -= new EventHandler (OnToolNameChanged);
					infoToolType.Changed -= new EventHandler (OnToolTypeChanged);
					infoToolData.Changed -= new EventHandler (OnToolDataChanged);
				}
			}
		}

		/// <summary>
		/// The cast expects an IntegerValue; CurrentTool does the 1 to 0 based conversion.
		/// </summary>
		void OnActToolChanged (object sender, System.EventArgs ea) {
			VariableInfo info = (VariableInfo) sender;
			IntegerValue val = (IntegerValue) info.ADSValue;
			this.currentToolIndex = (int) val.Value;
			RaiseToolChanged ();
		}

		void OnToolNameChanged (object sender, System.EventArgs ea) {
			VariableInfo info = (VariableInfo) sender;
			ADSValue val = info.ADSValue;
			ArrayList arrayList = (ArrayList) val.Value;
			// Entry i of the controller array goes to slot i, so the list must not have more
			// entries than tools has slots. Example: a name sent as "Gripper" in quotes is stored
			// as Gripper.
			for (int i = 0; i < arrayList.Count; i++) {
				tools [i].Name = arrayList [i].ToString ().Trim ('"');
				tools [i].Index = i + 1;		// 1 based
			}
			RaiseToolChanged ();
		}

		void OnToolTypeChanged (object sender, System.EventArgs ea) {
			VariableInfo info = (VariableInfo) sender;
			ADSValue val = info.ADSValue;
			// EnumValue returns values with $ in front, e.g. "$BASE" --> perform a substring
			ArrayList arrayList = (ArrayList) val.Value;
			for (int i = 0; i < arrayList.Count; i++) {
				// Example: "$TCP" becomes "TCP", which parses, ignoring case, to
				// ToolBaseTypes.Tcp.
				tools [i].Type = (ToolBaseTypes) Enum.Parse (typeof (ToolBaseTypes), arrayList [i].ToString ().Substring (1), true);
			}
			RaiseToolChanged ();
		}
		
		void OnToolDataChanged (object sender, System.EventArgs ea) {
			VariableInfo info = (VariableInfo) sender;
			ADSValue val = info.ADSValue;
			ArrayList arrayList = (ArrayList) val.Value;
			for (int i = 0; i < arrayList.Count; i++) {
				// Each list entry is itself an ADSValue that KRLConverter turns into a frame.
				tools [i].Data = Implementation.KRLConverter.ConvertToFrame ((ADSValue) arrayList [i]);
			}
			RaiseToolChanged ();
		}

		private event EventHandler baseChangedEvent = null;
		private int infoCounterBase = 0;
		/// <summary>
		/// Has its own counter, so tool updates never count toward the base's four, or the reverse.
		/// </summary>
		void RaiseBaseChanged () {
			infoCounterBase = Math.Min (infoCounterBase + 1, 4);
			if ((baseChangedEvent != null) && 
				(infoCounterBase == 4)) {
				baseChangedEvent (this, EventArgs.Empty);
			}
		}
		/// <summary>
		/// Add event handler to get notified about base change of any kind, e.g. measured, teach, mastering...
		/// </summary>
		public event EventHandler BaseChanged {
			add {
				if (baseChangedEvent == null) {
					baseChangedEvent += value;		// raise fires only on 4 values!
					infoActBase.Changed += new EventHandler (OnActBaseChanged);
					infoBaseName.Changed += new EventHandler (OnBaseNameChanged);
					infoBaseType.Changed += new EventHandler (OnBaseTypeChanged);
					infoBaseData.Changed += new EventHandler (OnBaseDataChanged);
				} else {
					baseChangedEvent += value;		// raise fires only on 4 values!
					value (this, EventArgs.Empty);	// immediately informed of current values
				}
			}
			remove {
				baseChangedEvent -= value;
				if (baseChangedEvent == null) {
					infoActBase.Changed -= new EventHandler (OnActBaseChanged);
					infoBaseName.Changed -= new EventHandler (OnBaseNameChanged);
					infoBaseType.Changed -= new EventHandler (OnBaseTypeChanged);
					infoBaseData.Changed -= new EventHandler (OnBaseDataChanged);
				}
			}
		}

		/// <summary>
		/// The base handlers mirror the tool handlers, filling bases instead of tools.
		/// </summary>
		void OnActBaseChanged (object sender, System.EventArgs ea) {
			VariableInfo info = (VariableInfo) sender;
			IntegerValue val = (IntegerValue) info.ADSValue;
			this.currentBaseIndex = (int) val.Value;
			RaiseBaseChanged ();
		}

		void OnBaseNameChanged (object sender, System.EventArgs ea) {
			VariableInfo info = (VariableInfo) sender;
			ADSValue val = info.ADSValue;
			ArrayList arrayList = (ArrayList) val.Value;
			for (int i = 0; i < arrayList.Count; i++) {
				bases [i].Name = arrayList [i].ToString ().Trim ('"');
				bases [i].Index = i + 1;		// 1 based
			}
			RaiseBaseChanged ();
		}

		void OnBaseTypeChanged (object sender, System.EventArgs ea) {
			VariableInfo info = (VariableInfo) sender;
			ADSValue val = info.ADSValue;
			// EnumValue returns values with $ in front, e.g. "$BASE" --> perform a substring
			ArrayList arrayList = (ArrayList) val.Value;
			for (int i = 0; i < arrayList.Count; i++) {
				bases [i].Type = (ToolBaseTypes) Enum.Parse (typeof (ToolBaseTypes), arrayList [i].ToString ().Substring (1), true);
			}
			RaiseBaseChanged ();
		}
		
		void OnBaseDataChanged (object sender, System.EventArgs ea) {
			VariableInfo info = (VariableInfo) sender;
			ADSValue val = info.ADSValue;
			ArrayList arrayList = (ArrayList) val.Value;
			for (int i = 0; i < arrayList.Count; i++) {
				bases [i].Data = Implementation.KRLConverter.ConvertToFrame ((ADSValue) arrayList [i]);
			}
			RaiseBaseChanged ();
		}
		#endregion
	}
}
