// Stand-in for the EP host's EPControl framework: the host's globals, texts, form and serializer.
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Windows.Forms;

namespace EPControl
{
    public delegate clsTask fnLoadEventHandler(bool bAction, int id);
    public delegate void fnSendDesignKey(object sender, EPForm frm, int nKeyEvent, EPKeyEventArgs e);

    public static class clsAppGlobals
    {
        static bool bRunMode = false;
        public static clsUIText objUIText = new clsUIText();
        public static fnSendDesignKey SendDesignKey;
        /// <summary>gives the task that runs an action (bAction) or a task, by its ID</summary>
        public static fnLoadEventHandler OnLoadEventHandler;
        public static event EventHandler OnDesignRunChange;
        public static event EventHandler OnAppClosing;

        public static bool RunMode
        {
            get { return bRunMode; }
            set
            {
                bRunMode = value;
                if (OnDesignRunChange != null)
                    OnDesignRunChange(null, EventArgs.Empty);
            }
        }
        public static void AppClosing()
        {
            if (OnAppClosing != null)
                OnAppClosing(null, EventArgs.Empty);
        }
        public static void NotifyException(object sender, Exception e)
        {
            Console.Error.WriteLine("{0}: {1}", sender, e);
        }
        public static DialogResult ShowModule(CommonDialog dlg, Form owner)
        {
            return owner == null ? dlg.ShowDialog() : dlg.ShowDialog(owner);
        }
        public static DialogResult ShowModule(Form dlg, Form owner)
        {
            return owner == null ? dlg.ShowDialog() : dlg.ShowDialog(owner);
        }
    }

    /// <summary>a control's table of texts, holding its default (untranslated) texts</summary>
    public class clsUIMessages : IUIText
    {
        ushort nCategory;
        string[] sTexts;

        public clsUIMessages(ushort category, string[] texts)
        {
            nCategory = category;
            sTexts = texts;
        }
        public ushort Category
        {
            get { return nCategory; }
        }
        public string GetDefaultText(ushort index)
        {
            return index < sTexts.Length ? sTexts[index] : "";
        }
    }

    /// <summary>the host's texts in the user's language; here, the default texts</summary>
    public class clsUIText
    {
        public string GetText(clsUIMessages texts, ushort index)
        {
            return texts.GetDefaultText(index);
        }
    }

    public static class ep
    {
        /// <summary>the host's control categories</summary>
        public static clsUIMessages objCtrlTypes = new clsUIMessages(0, new string[] { "Standard", "Data", "Multimedia" });
    }

    /// <summary>a form of the host, holding performers</summary>
    public class EPForm : Form
    {
        /// <summary>stacks the controls by their ZOrder, the highest in front</summary>
        public void SetZOrders()
        {
            List<Control> ctrls = new List<Control>();
            foreach (Control c in Controls)
                if (c is IControlAttributes)
                    ctrls.Add(c);
            ctrls.Sort((a, b) => ((IControlAttributes)a).ZOrder.CompareTo(((IControlAttributes)b).ZOrder));
            foreach (Control c in ctrls)
                c.BringToFront();
        }
    }

    /// <summary>saves and loads every property value of a performer</summary>
    public class clsPerformerSerializer
    {
        IProperties objProps;

        public clsPerformerSerializer(object performer)
        {
            objProps = (IProperties)performer;
        }
        public void Save(SerializationInfo info, StreamingContext context)
        {
            for (int i = 0; i < objProps.Count; i++)
                info.AddValue("P" + i, objProps[i].objProperty.getCoreValue());
        }
        public void Load(SerializationInfo info, StreamingContext context)
        {
            for (int i = 0; i < objProps.Count; i++)
                objProps.GetDescObject(i).objProperty.setProperty(info.GetValue("P" + i, typeof(object)));
        }
    }
}
