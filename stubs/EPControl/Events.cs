// Stand-in for the EP host's EPControl framework: events, tasks, methods and actions.
using System;
using System.Windows.Forms;

namespace EPControl
{
    /// <summary>what the host runs when an event fires; here, a callback given by whoever makes it</summary>
    public class clsTask
    {
        EventHandler fnRun;

        public clsTask(EventHandler run)
        {
            fnRun = run;
        }
        public void Run(object sender, EventArgs e)
        {
            fnRun(sender, e);
        }
    }

    public class clsEPEvent : IEvent
    {
        clsTask objTask;

        public clsEPEvent(int id)
        {
            EventID = id;
        }
        public int EventID { get; private set; }
        public void setTask(clsTask task)
        {
            objTask = task;
        }
        public bool hasHandler()
        {
            return objTask != null;
        }
        public clsEPEvent getBaseEvent()
        {
            return this;
        }
        public void epHandler(object sender, EventArgs e)
        {
            if (objTask != null)
                objTask.Run(sender, e);
        }
    }

    public class clsEPMouseEvent : clsEPEvent
    {
        public clsEPMouseEvent(int id)
            : base(id)
        {
        }
        public void epMouseHandler(object sender, MouseEventArgs e)
        {
            epHandler(sender, e);
        }
    }

    public class clsEPKeyEvent : clsEPEvent
    {
        public clsEPKeyEvent(int id)
            : base(id)
        {
        }
        public void epKeyHandler(object sender, KeyEventArgs e)
        {
            epHandler(sender, e);
        }
    }

    /// <summary>an event made of sub-events</summary>
    public class clsMultiEvent : clsEPEvent
    {
        public clsEPEvent[] Events;

        public clsMultiEvent(int id)
            : base(id)
        {
        }
    }

    public class EPSTDEventArgs : EventArgs
    {
    }

    public class EPKeyEventArgs : EPSTDEventArgs
    {
        public object[] Parameters = new object[4];

        public void setParameter(int index, object value)
        {
            Parameters[index] = value;
        }
    }

    [Serializable]
    public class clsEventID
    {
        public int EventID;
    }

    /// <summary>the actions, or the task, that an event is given</summary>
    [Serializable]
    public class clsPerformerActions
    {
        public bool bIsTask;
        public int ActionID;
    }

    /// <summary>a method of a performer: its ID and the descriptors of its parameters</summary>
    public class clsMethod
    {
        public int MethodID;
        public object owner;
        clsPropertyDesc[] paramTypes;
        string sName = "";
        string sDesc = "";

        public clsMethod(int id, params clsPropertyDesc[] parameters)
        {
            MethodID = id;
            paramTypes = parameters;
        }
        public int ParamCount
        {
            get { return paramTypes.Length; }
        }
        public clsPropertyDesc getParameterType(int index)
        {
            return paramTypes[index];
        }
        public void SetDescription(string name, string desc)
        {
            sName = name;
            sDesc = desc;
        }
        public string Name
        {
            get { return sName; }
        }
        public string Description
        {
            get { return sDesc; }
        }
    }

    /// <summary>a call of a method, with a value for each parameter</summary>
    public class clsAction
    {
        public int nMethodID;
        public clsProperty[] methodParams;

        public clsAction(clsMethod method)
        {
            nMethodID = method.MethodID;
            methodParams = new clsProperty[method.ParamCount];
            for (int i = 0; i < method.ParamCount; i++)
                methodParams[i] = (clsProperty)method.getParameterType(i).objProperty.Clone2();
        }
    }
}
