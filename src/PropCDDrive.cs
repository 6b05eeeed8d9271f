/*
 * Models a CD drive choice as an editable property whose stored value is an integer index into one
 * static list of drives. clsPropCDDriveDesc owns that list, which is filled once from a Windows
 * Media Player CD-ROM collection by SetCDDrives, and converts numbers or drive-specifier strings
 * into indexes. clsPropCDDrive keeps the index, serializes it under key "d" and displays the drive
 * specifier. Until SetCDDrives gets a non-null collection, conversions yield -1 and IsValidValue
 * rejects everything, so SetCDDrives must run before properties are created or set.
 */
using System;
using System.Runtime.Serialization;

namespace EPWinMedia9
{
    [Serializable()]
    public class clsPropCDDrive : EPControl.clsProperty, ISerializable, ICloneable
    {
        public static int ToCDDrive(object p)
        {
            return (clsPropCDDriveDesc.ToCDDrive(p));
        }

        public clsPropCDDrive()
        {
            // Null maps to index 0, the first drive, when drives are loaded, and to -1 when they
            // are not.
            oValue = clsPropCDDriveDesc.ToCDDrive(null);
        }
        public clsPropCDDrive(object p)
        {
            oValue = clsPropCDDriveDesc.ToCDDrive(p);
        }

        object ICloneable.Clone()
        {
            return Clone2();
        }
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // The value goes through ToCDDrive again, so an index outside the current list is
            // written as 0.
            info.AddValue("d", clsPropCDDriveDesc.ToCDDrive(oValue));
        }

        protected clsPropCDDrive(SerializationInfo info, StreamingContext context)
        {
            // The restored index is not range-checked here; display resolves it through ToCDDrive,
            // which turns an unmatched index into drive 0.
            oValue = info.GetInt32("d");
        }

        public override bool setProperty(object oVal)
        {
            // Checked first because ToCDDrive silently maps unknown input to 0, which would select
            // the first drive instead of reporting failure.
            if (clsPropCDDriveDesc.IsValidValue(oVal))
            {
                oValue = clsPropCDDriveDesc.ToCDDrive(oVal);
                return true;
            }
            else
            {
                return false;
            }
        }
        public override object getCoreValue()
        {
            return oValue;
        }

        /// <summary>
        /// プロパティを文字列で返す
        /// </summary>
        /// <returns>プロパティを表す文字列</returns>
        public override String ToString()
        {
            return (ToDispString());
        }
        public override string ToDispString()
        {
            // An index of -1 or one past the list end still resolves to drive 0, since ToCDDrive
            // falls back to 0.
            WMPLib.IWMPCdrom c = clsPropCDDriveDesc.GetCDObject(oValue);
            if (c != null)
            {
                return c.driveSpecifier;
            }
            else
            {
                return "";
            }
        }
        /// <summary>
        /// 文字列からプロパティを
        /// </summary>
        /// <param name="s">プロパティを表す文字列</param>
        public override void FromString(string s)
        {
            // Accepts an index string such as "1" or a drive specifier; unknown text becomes 0, or
            // -1 if no drives are loaded.
            oValue = clsPropCDDriveDesc.ToCDDrive(s);
        }

    }

    public class clsPropCDDriveDesc : EPControl.clsPropertyDesc, ICloneable
    {
        /// <summary>
        /// Shared by all instances and null until SetCDDrives; each entry pairs a drive specifier
        /// with its IWMPCdrom object.
        /// </summary>
        private static EPControl.stPropertySelection[] selects = null;
        
        public static void SetCDDrives(WMPLib.IWMPCdromCollection cds)
        {
            // Only the first non-null collection is kept; later calls are ignored even if the
            // drives have changed.
            if ((cds != null) && (selects==null) )
            {
                selects = new EPControl.stPropertySelection[cds.count];
                WMPLib.IWMPCdrom p;
                for (int i = 0; i < cds.count; i++)
                {
                    p = cds.Item(i);
                    // Entries follow collection order, so stored property values are positions in
                    // that order.
                    selects[i].sName = p.driveSpecifier;
                    selects[i].Value = p;
                }
            }
        }
        /// <summary>
        /// 選択オブジェクト取得
        /// </summary>
        /// <param name="p"></param>
        /// <returns></returns>
        public static WMPLib.IWMPCdrom GetCDObject(object p)
        {
            if (clsPropCDDriveDesc.selects != null)
            {
                int i = clsPropCDDriveDesc.ToCDDrive(p);
                if ((i >= 0) && (i < clsPropCDDriveDesc.selects.Length))
                {
                    return (WMPLib.IWMPCdrom)clsPropCDDriveDesc.selects[i].Value;
                }
            }
            return (null);
        }

        public static int ToCDDrive(object p)
        {
            int i;

            // -1 means no drive list is loaded.
            if (clsPropCDDriveDesc.selects == null)
            {
                return -1;
            }
            if( p == null){
                return 0;
            }

            try
            {
                // Numbers and numeric strings in range are used as the index; anything else falls
                // through to name matching. With drives "D:" and "E:", 1 gives 1, "E:" throws here
                // and then matches as 1, and "Z:" gives 0.
                i = Convert.ToInt32(p);
                if( i >= 0 && i < clsPropCDDriveDesc.selects.Length ){
                    return i;
                }
            }catch
            {
                
            }

            String s;
            s = p.ToString();
            for (int j = 0; j < clsPropCDDriveDesc.selects.Length; j++){
                if (clsPropCDDriveDesc.selects[j].sName == s)
                {
                    return j;
                }
            }
            // Unmatched input falls back to the first drive rather than failing.
            return 0;                
        }

        object ICloneable.Clone()
        {
            return Clone2();
        }
        protected override void clsInit()
        {
            objProperty = new clsPropCDDrive();
        }
        public clsPropCDDriveDesc()
        {
        }
        public clsPropCDDriveDesc(Int32 idx, bool common, object sample)
            : base(idx, common, sample)
        {
        }

        /// <summary>
        /// Follows the same rules as ToCDDrive but returns false where ToCDDrive would fall back to
        /// 0 or -1.
        /// </summary>
        public static bool IsValidValue(object p)
        {
            if( p == null ){
                return false;
            }

            if( clsPropCDDriveDesc.selects == null ){
                return false;
            }
            int i;

            try
            {
                i = Convert.ToInt32(p);
                if (i >= 0 && i < clsPropCDDriveDesc.selects.Length)
                {
                    return true;
                }
            }
            catch
            {
                
            }

            String s;
            s = p.ToString();
            for (int j = 0; j < clsPropCDDriveDesc.selects.Length; j++)
            {
                if (clsPropCDDriveDesc.selects[j].sName == s)
                {
                    return true;
                }
            }
            return false;
        }

        public override int SelectIndex()
        {
            if (clsPropCDDriveDesc.selects != null)
            {
                // objProperty is created in clsInit; its stored index is normalised again so the
                // selection list gets an in-range position.
                return (ToCDDrive(objProperty.getCoreValue()));
            }

            return (-1);
        }

        /// <summary>
        ///  プロパティ選択肢取得
        /// </summary>
        /// <returns>選択肢配列</returns>
        ///
        public override EPControl.stPropertySelection[] GetSelectionList()
        {
            // Returns null until SetCDDrives has run.
            return (clsPropCDDriveDesc.selects);
        }

        /// <summary>
        /// 編集可能であることを表す
        /// </summary>
        /// <returns>true(編集可能である)</returns>
        public override bool allowInPlaceEditing()
        {
            return true;
        }

        public override string ToDispString()
        {
            if (objProperty != null)
            {
                // Display is taken from the held property, which shows the drive specifier.
                return (objProperty.ToDispString());
            }
            else
            {
                return ("");
            }
        }
    }
}
