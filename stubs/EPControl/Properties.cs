// Stand-in for the EP host's EPControl framework: property values and their descriptors.
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Windows.Forms;

namespace EPControl
{
    public struct stPropertySelection
    {
        public string sName;
        public object Value;
    }

    /// <summary>the value of a property</summary>
    [Serializable]
    public class clsProperty : ISerializable
    {
        protected object oValue;
        static object objOwner;

        public clsProperty()
        {
        }
        protected clsProperty(SerializationInfo info, StreamingContext context)
        {
            oValue = info.GetValue("v", typeof(object));
        }
        public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("v", oValue);
        }
        public object Clone2()
        {
            return MemberwiseClone();
        }
        public virtual bool setProperty(object value)
        {
            oValue = value;
            return true;
        }
        public virtual bool setProperty(object key, object value)
        {
            return setProperty(value);
        }
        public virtual object getCoreValue()
        {
            return oValue;
        }
        public virtual object getCoreValue(object key)
        {
            return getCoreValue();
        }
        public virtual object getValue()
        {
            return oValue;
        }
        public virtual string ToDispString()
        {
            return ToString(oValue);
        }
        public virtual void FromString(string s)
        {
            setProperty(s);
        }

        /// <summary>the performer whose properties are being made</summary>
        public static void AssignOwner(object owner)
        {
            objOwner = owner;
        }
        public static string ToString(object p)
        {
            return p == null ? "" : p.ToString();
        }
        public static int ToInt(object p)
        {
            try
            {
                return p == null ? 0 : Convert.ToInt32(p);
            }
            catch
            {
                return 0;
            }
        }
        public static bool ToBool(object p)
        {
            if (p is string)
                return ((string)p).Trim().ToLowerInvariant() == "true" || ToInt(p) != 0;
            try
            {
                return p != null && Convert.ToBoolean(p);
            }
            catch
            {
                return false;
            }
        }
    }

    /// <summary>the description of a property: its value, how it is edited and shown</summary>
    public class clsPropertyDesc
    {
        public clsProperty objProperty;
        public bool bReadOnly;
        public bool bRuntimeReadOnly;
        public int nAttributes;
        protected object objOwner;

        public clsPropertyDesc()
        {
            clsInit();
        }
        public clsPropertyDesc(Int32 idx, bool common, object sample)
        {
            clsInit();
            objProperty.setProperty(sample);
        }
        protected virtual void clsInit()
        {
            objProperty = new clsProperty();
        }
        public object Clone2()
        {
            clsPropertyDesc desc = (clsPropertyDesc)MemberwiseClone();
            desc.objProperty = (clsProperty)objProperty.Clone2();
            return desc;
        }
        public void SetOwner(object owner)
        {
            objOwner = owner;
        }
        public virtual int SelectIndex()
        {
            return -1;
        }
        public virtual stPropertySelection[] GetSelectionList()
        {
            return null;
        }
        public virtual bool allowInPlaceEditing()
        {
            return true;
        }
        public virtual string ToDispString()
        {
            return objProperty.ToDispString();
        }
        public virtual bool showSelectionDialog(Form owner, ref object value)
        {
            return false;
        }
    }

    public class clsPropBoolDesc : clsPropertyDesc
    {
        public clsPropBoolDesc(Int32 idx, bool common, object sample)
            : base(idx, common, sample)
        {
        }
    }

    [Serializable]
    public class clsPropFile : clsProperty
    {
        public clsPropFile()
        {
        }
        protected clsPropFile(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
        /// <summary>a relative file name is taken from the application's folder</summary>
        public static string GetFilePath(string sFile)
        {
            if (sFile == null || Path.IsPathRooted(sFile))
                return sFile;
            return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, sFile);
        }
    }

    public class clsPropFileDesc : clsPropertyDesc
    {
        protected override void clsInit()
        {
            objProperty = new clsPropFile();
        }
        public clsPropFileDesc(Int32 idx, bool common, object sample)
            : base(idx, common, sample)
        {
        }
        public override bool showSelectionDialog(Form owner, ref object value)
        {
            OpenFileDialog dlg = new OpenFileDialog();
            dlg.FileName = clsProperty.ToString(value);
            if (clsAppGlobals.ShowModule(dlg, owner) != DialogResult.OK)
                return false;
            value = dlg.FileName;
            return true;
        }
    }

    [Serializable]
    public class clsFileList
    {
        List<clsProperty> files = new List<clsProperty>();

        public void AddFile(string sFile)
        {
            clsPropFile f = new clsPropFile();
            f.setProperty(sFile);
            files.Add(f);
        }
        public int Count
        {
            get { return files.Count; }
        }
        public clsProperty this[int index]
        {
            get { return files[index]; }
        }
    }

    [Serializable]
    public class clsPropFileList : clsProperty
    {
        public clsPropFileList()
        {
        }
        protected clsPropFileList(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
        public static clsFileList ToFileList(object p)
        {
            return p as clsFileList ?? new clsFileList();
        }
    }

    public class clsPropFileListDesc : clsPropertyDesc
    {
        protected override void clsInit()
        {
            objProperty = new clsPropFileList();
        }
        public clsPropFileListDesc(Int32 idx, bool common, object sample)
            : base(idx, common, sample)
        {
        }
    }

    public class PropDataBindDesc : clsPropertyDesc
    {
        public PropDataBindDesc(Int32 idx, bool common, object sample)
            : base(idx, common, sample)
        {
        }
    }

    [Serializable]
    public class PropDockStyle : clsProperty
    {
        public PropDockStyle()
        {
        }
        protected PropDockStyle(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
        public static DockStyle ToDockStyle(object p)
        {
            DockStyle d;
            if (p is DockStyle)
                return (DockStyle)p;
            if (p != null && Enum.TryParse(p.ToString(), true, out d))
                return d;
            return DockStyle.None;
        }
    }

    public class PropDockStyleDesc : clsPropertyDesc
    {
        protected override void clsInit()
        {
            objProperty = new PropDockStyle();
        }
        public PropDockStyleDesc(Int32 idx, bool common, object sample)
            : base(idx, common, sample)
        {
        }
    }

    /// <summary>a property of a performer, named by its index (and a key for a property with parts)</summary>
    [Serializable]
    public class clsPerformerProp
    {
        public int PropertyID;
        public object AdditionalID;
    }

    [Serializable]
    public class clsPropPerformerProp : clsProperty
    {
        public clsPropPerformerProp()
        {
        }
        protected clsPropPerformerProp(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }

    public class clsPropPerformerPropDesc : clsPropertyDesc
    {
        protected override void clsInit()
        {
            objProperty = new clsPropPerformerProp();
        }
        public clsPropPerformerPropDesc()
        {
        }
    }
}
