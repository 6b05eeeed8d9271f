/*
 * Checks a design-time control's default name, and that its first child fills its client area
 * after a resize.
 */
using System.Windows.Forms;
using EPControl;
using EPWinMedia9;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace EPWinMedia9.Tests
{
    public class ControlTests
    {
        [Fact]
        public void OpensOnAForm()
        {
            // RunMode is static, so it is set here rather than left as an earlier test put it.
            clsAppGlobals.RunMode = false;
            using (EPForm frm = new EPForm())
            {
                clsEPWinMedia9 ctl = new clsEPWinMedia9();
                frm.Controls.Add(ctl);
                ((IPerformer)ctl).setDefault();
                Assert.Equal("MediaPlayer0", ((Iepid)ctl).InstanceName);
                ctl.Size = new System.Drawing.Size(320, 240);
                Control player = ctl.Controls[0];
                Assert.Equal(ctl.ClientSize, player.Size);
            }
        }
    }
}
