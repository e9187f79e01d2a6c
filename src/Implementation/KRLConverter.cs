/*
 * Turns structured controller values into model types by walking a struct's fields and picking
 * them out by name. ConvertToFrame fills a Frame from the X, Y, Z, A, B and C fields.
 * ConvertToET_AX parses each field's text into an ExternalAxes member and keeps it for the TR_A1
 * to TR_A3 fields. Both methods reject a non-struct value with ArgumentException before reading
 * any field.
 */
using System;
using BelneVel.KRLDom;

namespace BelneVel.KinematicsModel.Implementation
{
    /// <summary>
    /// Converts KRL types to KinematikLib types.
    /// </summary>
    public sealed class KRLConverter
    {
        public static Frame ConvertToFrame(ADSValue value)
        {
            if (!value.IsStruct)
                throw new ArgumentException("Invalid type", "value");
            StructValue frameValue = value as StructValue;

            Frame frame = new Frame();
            // Fields are matched by name, so their order does not matter. Unknown names are
            // skipped, and a component with no field stays at 0.0. Each matched value must be a
            // boxed double, because an unboxing cast needs the exact stored type.
            for (int i = 0; i < frameValue.Fields.Length; i++)
            {
                string key = frameValue.Fields[i].Name;
                switch (key)
                {
                    case "X":
                        frame.X = (double)frameValue.Fields[i].Value.Value;
                        break;
                    case "Y":
                        frame.Y = (double)frameValue.Fields[i].Value.Value;
                        break;
                    case "Z":
                        frame.Z = (double)frameValue.Fields[i].Value.Value;
                        break;
                    case "A":
                        frame.A = (double)frameValue.Fields[i].Value.Value;
                        break;
                    case "B":
                        frame.B = (double)frameValue.Fields[i].Value.Value;
                        break;
                    case "C":
                        frame.C = (double)frameValue.Fields[i].Value.Value;
                        break;
                }
            }
            return frame;
        }

        public static ET_AX ConvertToET_AX(ADSValue value)
        {
            if (!value.IsStruct)
                throw new ArgumentException("Invalid type", "value");
            StructValue etAxValue = value as StructValue;

            ET_AX et_AX = new ET_AX();
            for (int i = 0; i < etAxValue.Fields.Length; i++)
            {
                // Parsing runs before the name check. So every field, even one outside TR_A1 to
                // TR_A3, must hold the exact-case name of an ExternalAxes member, with an optional
                // leading '#', or Enum.Parse throws.
                ExternalAxes axis = (ExternalAxes)Enum.Parse(typeof(ExternalAxes), etAxValue.Fields[i].Value.Value.ToString().TrimStart('#'), false);
                string key = etAxValue.Fields[i].Name;
                switch (key)
                {
                    case "TR_A1":
                        et_AX.TR_A1 = axis;
                        break;
                    case "TR_A2":
                        et_AX.TR_A2 = axis;
                        break;
                    case "TR_A3":
                        et_AX.TR_A3 = axis;
                        break;
                }
            }
            return et_AX;
        }
    }
}
