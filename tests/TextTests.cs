/*
 * checks the names, descriptions and counts that a design-mode control shows in the toolbox, the
 * property sheet, the action list and the event list. Each test builds its control through
 * Host.NewControl on an EPForm and reads only its text and metadata.
 */
using EPControl;
using Xunit;

namespace EPWinMedia9.Tests
{
    public class TextTests
    {
        [Fact]
        public void ToolboxIdentity()
        {
            using (EPForm frm = new EPForm())
            {
                // the same control object is read through its Iepid interface for the toolbox
                // entry.
                Iepid id = Host.NewControl(frm, false);
                Assert.Equal("MediaPlayer", id.StaticTypeName);
                Assert.NotEqual("", id.StaticDescription);
                Assert.Equal("Multimedia", id.StaticCategory);
                Assert.Equal(16, id.ImageIcon.Width);
            }
        }

        [Fact]
        public void PropertySheetTexts()
        {
            using (EPForm frm = new EPForm())
            {
                clsEPWinMedia9 ctl = Host.NewControl(frm, false);
                IProperties props = ctl;
                // 38 properties, so valid indexes run 0 to 37; each must have a name and a
                // description.
                Assert.Equal(38, props.Count);
                for (int i = 0; i < props.Count; i++)
                {
                    Assert.NotEqual("", props.GetPropertyName(i));
                    Assert.NotEqual("", props.GetPropertyDesc(i));
                }
                Assert.Equal("Filename", props.GetPropertyName(8));
                Assert.Equal("Dock", props.GetPropertyName(37));
                // indexes outside 0 to 37, above or below, give an empty string rather than an
                // exception.
                Assert.Equal("", props.GetPropertyName(38));
                Assert.Equal("", props.GetPropertyDesc(-1));
                IUIText[] texts = ctl.GetUITexts();
                Assert.Equal(11, texts.Length);
                Assert.All(texts, t => Assert.NotNull(t));
            }
        }

        [Fact]
        public void ActionList()
        {
            using (EPForm frm = new EPForm())
            {
                IPerformer p = Host.NewControl(frm, false);
                // 23 actions, indexes 0 to 22; getMethod(23) is expected to return null.
                Assert.Equal(23, p.getMethodCount());
                for (int i = 0; i < p.getMethodCount(); i++)
                {
                    clsMethod m = p.getMethod(i);
                    Assert.NotEqual("", m.Name);
                    Assert.NotEqual("", m.Description);
                    Assert.Same(p, m.owner);
                    // each action built from a method must get one parameter slot per declared
                    // parameter.
                    Assert.Equal(m.ParamCount, new clsAction(m).methodParams.Length);
                }
                Assert.Equal("DVDPlay", p.getMethod(11).Name);
                Assert.Equal(4, p.getMethod(11).ParamCount);
                Assert.Equal(0, p.getMethod(7).ParamCount);
                Assert.Null(p.getMethod(23));
            }
        }

        [Fact]
        public void EventList()
        {
            using (EPForm frm = new EPForm())
            {
                IPerformer p = Host.NewControl(frm, false);
                // events are looked up by ID, not by index; the Same checks tie indexes 19 and 20
                // to IDs 21908 and 20913.
                Assert.Equal(21, p.getEventCount());
                Assert.Equal("Click", p.getEventNameByID(203));
                Assert.Equal("StartPlay", p.getEventNameByID(214));
                Assert.NotEqual("", p.getEventDescByID(203));
                Assert.Equal("MediaOpen", p.getEventNameByID(20913));
                Assert.Equal("Playing", p.getEventNameByID(21903));
                Assert.Same(p.getEventByIndex(19), p.getEventByID(21908));
                Assert.Same(p.getEventByIndex(20), p.getEventByID(20913));
                // an unknown ID yields empty name and description and a null event.
                Assert.Equal("", p.getEventNameByID(999));
                Assert.Equal("", p.getEventDescByID(999));
                Assert.Null(p.getEventByID(999));
            }
        }
    }
}
