// Stand-in for the EP host's EPControl framework (the EP designer and runtime cannot be had here).
// It holds only what the control and its example call, each doing the host's part in the plainest way.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace EPControl
{
    /// <summary>a group or window of the designer that holds performers</summary>
    public interface IEPUIDesigner
    {
    }

    /// <summary>a table of texts of a control, shown by the host in the user's language</summary>
    public interface IUIText
    {
        ushort Category { get; }
        string GetDefaultText(ushort index);
    }

    public interface IUIResource
    {
        IUIText[] GetUITexts();
    }

    public interface IControlAttributes
    {
        int ZOrder { get; set; }
    }

    public interface IDeserialize2
    {
        void OnDeserializeFirst0();
        void ResetDeserialize();
        void OnDeserialize2();
    }

    public interface IEvent
    {
        bool hasHandler();
        clsEPEvent getBaseEvent();
    }

    /// <summary>the identity of a control type and instance, for the toolbox and the designer</summary>
    public interface Iepid
    {
        String StaticTypeName { get; set; }
        String StaticParentCategory { get; }
        String StaticCategory { get; }
        string InstanceName { get; set; }
        Image ImageIcon { get; set; }
        string StaticDescription { get; set; }
        int ID { get; set; }
    }

    /// <summary>the property sheet of a performer</summary>
    public interface IProperties
    {
        bool Changed { get; set; }
        int Count { get; }
        string GetPropertyName(int index);
        string GetPropertyDesc(int index);
        clsPropertyDesc GetDescObject(int index);
        clsPropertyDesc this[int index] { get; }
        void OnPropertyChange(int index, object rawData, ref bool bReload);
        void setProperty(int index, Object key, Object oValue);
        Object getProperty(int index, Object key);
    }

    /// <summary>a control that the host runs: its events, its actions and its life cycle</summary>
    public interface IPerformer
    {
        short Version { get; }
        int ParentID { get; set; }
        IEPUIDesigner GroupOwner { get; set; }
        void setDefault();
        void OnDeserialize();
        void OnLanguageChange();
        void OnModeChange(bool bRun);
        void OnClosing();
        void OnRebindData();
        void setRunData(string dataName, object oValue);
        object getRunData(string dataName);
        int getMethodCount();
        clsMethod getMethod(int index);
        void OnSetMethodParameter(clsMethod Method);
        DialogResult SetActionParameters(clsMethod Method, clsAction objAct);
        void DO(clsAction objAction, object sender, EPSTDEventArgs e);
        int getEventCount();
        string getEventNameByID(int eventID);
        string getEventDescByID(int eventID);
        IEvent getEventByIndex(int index);
        IEvent getEventByID(int eventID);
    }
}
