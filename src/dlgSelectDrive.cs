/*
 * Lets the user pick one drive name from the selection list of a new CD drive descriptor. The
 * first entry starts selected. OK or a double-click puts the chosen name in sRet and closes with
 * OK, while Cancel leaves sRet empty.
 */
using System;
using System.Windows.Forms;

namespace EPWinMedia9
{
    /// <summary>
    /// selects a CD drive, from the selection list of the CD drive property
    /// </summary>
    public class dlgSelectDrive : Form
    {
        public String sRet = "";
        private ListBox lstDrives;
        private Button btOK;
        private Button btCancel;

        public dlgSelectDrive()
        {
            InitializeComponent();
            EPControl.stPropertySelection[] drives = new clsPropCDDriveDesc().GetSelectionList();
            if (drives != null)
            {
                for (int i = 0; i < drives.Length; i++)
                    lstDrives.Items.Add(drives[i].sName);
                if (drives.Length > 0)
                    lstDrives.SelectedIndex = 0;
            }
        }

        void InitializeComponent()
        {
            this.lstDrives = new ListBox();
            this.btOK = new Button();
            this.btCancel = new Button();
            this.SuspendLayout();
            this.lstDrives.SetBounds(8, 8, 200, 96);
            this.lstDrives.DoubleClick += new EventHandler(this.btOK_Click);
            this.btOK.Text = "OK";
            this.btOK.SetBounds(32, 112, 80, 24);
            this.btOK.Click += new EventHandler(this.btOK_Click);
            this.btCancel.Text = "Cancel";
            this.btCancel.DialogResult = DialogResult.Cancel;
            this.btCancel.SetBounds(120, 112, 80, 24);
            this.AcceptButton = this.btOK;
            this.CancelButton = this.btCancel;
            this.ClientSize = new System.Drawing.Size(216, 144);
            this.Controls.Add(this.lstDrives);
            this.Controls.Add(this.btOK);
            this.Controls.Add(this.btCancel);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "CD drive";
            this.ResumeLayout(false);
        }

        private void btOK_Click(object sender, EventArgs e)
        {
            // With nothing selected, OK does nothing and the dialog stays open.
            if (lstDrives.SelectedItem != null)
            {
                sRet = lstDrives.SelectedItem.ToString();
                this.DialogResult = DialogResult.OK;
            }
        }
    }
}
