/*
 * Keeps the player's uiMode as one of five mode names that can be edited from a drop-down list.
 * PropWMUIModeDesc holds the names and IndexOf, the single rule for reading input: a boxed int in
 * range, or a name matched after trimming and lower-casing. PropWMUIMode is created by the
 * descriptor's clsInit, stores the name, and routes setting, display and saving through that rule.
 * A value that is not a mode is refused when set, but shown and saved as full.
 */
using System;
using System.Runtime.Serialization;

namespace EPWinMedia9
{
    /// <summary>
    /// uiMode of the player: invisible, none, mini, full or custom
    /// </summary>
    [Serializable()]
    public class PropWMUIMode : EPControl.clsProperty, ISerializable, ICloneable
    {
        public static string ToWMUIMode(object p)
        {
            return (PropWMUIModeDesc.ToWMUIMode(p));
        }

        public PropWMUIMode()
        {
            // Mapping null gives modes[3], so a new value starts as "full".
            oValue = PropWMUIModeDesc.ToWMUIMode(null);
        }

        object ICloneable.Clone()
        {
            return Clone2();
        }
        /// <summary>
        /// Writes the normalised name under "m", the key that the serialisation constructor reads
        /// back.
        /// </summary>
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("m", PropWMUIModeDesc.ToWMUIMode(oValue));
        }

        protected PropWMUIMode(SerializationInfo info, StreamingContext context)
        {
            // The string is taken as stored, without the check that setProperty makes.
            oValue = info.GetString("m");
        }

        public override bool setProperty(object oVal)
        {
            // On failure the mode stays as it was; setProperty(7) and setProperty("2") both fail,
            // because strings are matched only by name.
            if (PropWMUIModeDesc.IsValidValue(oVal))
            {
                oValue = PropWMUIModeDesc.ToWMUIMode(oVal);
                return true;
            }
            else
            {
                return false;
            }
        }

        public override String ToString()
        {
            return (ToDispString());
        }
        public override string ToDispString()
        {
            return PropWMUIModeDesc.ToWMUIMode(oValue);
        }
        public override void FromString(string s)
        {
            setProperty(s);
        }
    }

    public class PropWMUIModeDesc : EPControl.clsPropertyDesc, ICloneable
    {
        /// <summary>
        /// IndexOf, the selection list and DEFAULT_MODE all depend on this order.
        /// </summary>
        private static String[] modes = new String[] { "invisible", "none", "mini", "full", "custom" };
        private const int DEFAULT_MODE = 3;
        private static EPControl.stPropertySelection[] selects = null;

        static PropWMUIModeDesc()
        {
            // Label and value are both the name, so an entry picked from the list passes
            // IsValidValue.
            selects = new EPControl.stPropertySelection[modes.Length];
            for (int i = 0; i < modes.Length; i++)
            {
                selects[i].sName = modes[i];
                selects[i].Value = modes[i];
            }
        }

        /// <summary>
        /// index of a mode given by its index or its name; -1 for none
        /// </summary>
        private static int IndexOf(object p)
        {
            if (p == null)
            {
                return -1;
            }
            if (p is int)
            {
                int i = (int)p;
                // A long or short is not read as an index: its text, such as "2", matches no name
                // and gives -1.
                return (i >= 0 && i < modes.Length) ? i : -1;
            }
            return Array.IndexOf(modes, p.ToString().Trim().ToLowerInvariant());
        }

        public static string ToWMUIMode(object p)
        {
            int i = IndexOf(p);
            // " Mini " maps to "mini"; null or an unknown input gives "full" instead of failing.
            return modes[i < 0 ? DEFAULT_MODE : i];
        }

        public static bool IsValidValue(object p)
        {
            return IndexOf(p) >= 0;
        }

        object ICloneable.Clone()
        {
            return Clone2();
        }
        protected override void clsInit()
        {
            objProperty = new PropWMUIMode();
        }
        public PropWMUIModeDesc()
        {
        }
        public PropWMUIModeDesc(Int32 idx, bool common, object sample)
            : base(idx, common, sample)
        {
        }

        public override int SelectIndex()
        {
            return IndexOf(objProperty.getCoreValue());
        }

        public override EPControl.stPropertySelection[] GetSelectionList()
        {
            // This is the shared static array itself, not a copy.
            return (selects);
        }

        public override bool allowInPlaceEditing()
        {
            return true;
        }

        public override string ToDispString()
        {
            if (objProperty != null)
            {
                return (objProperty.ToDispString());
            }
            else
            {
                return ("");
            }
        }
    }
}
