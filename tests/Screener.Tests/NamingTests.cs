/*
 * Tests clip naming from a template. UseTemplate switches template naming on or off, sets the
 * on/off flag of each of the three fields, and puts the act, scene and take counters at 2, 3 and
 * 5. One theory checks the clip name that the template produces. The other checks which counters
 * IncrAutoNaming advances. Each case runs inside a SettingsSnapshot.
 */
using System.Text.RegularExpressions;
using Xunit;

namespace Screener.Tests
{
    [Collection("App")]
    public class NamingTests
    {
        /// <summary>
        /// Fields 0, 1 and 2 of gFieldOnOff are act, scene and take, in that order; the counters
        /// are form controls, so their values are set on the UI thread.
        /// </summary>
        private static void UseTemplate(bool on, bool act, bool scene, bool take)
        {
            Misc.gTemplateNaming = on;
            Misc.gFieldOnOff[0] = act;
            Misc.gFieldOnOff[1] = scene;
            Misc.gFieldOnOff[2] = take;
            App.Ui(() =>
            {
                App.Form.FieldUpDown1.Value = 2;
                App.Form.FieldUpDown2.Value = 3;
                App.Form.FieldUpDown3.Value = 5;
            });
        }

        [Theory]
        [InlineData(false, false, "Act2_Scene3_Take5_Rec 1")]
        [InlineData(true, true, @"Rec 1_Act2_Scene3_Take5_\d{4}-\d\d-\d\d_\d\d-\d\d-\d\d")]
        public void TemplateNameHasTheFieldsChannelNameAndDateTime(bool nameInFront, bool dateTime, string pattern)
        {
            using (new SettingsSnapshot())
            {
                UseTemplate(true, true, true, true);
                Misc.ChanNameInFront = nameInFront;
                Misc.DateTimeInClipName = dateTime;
                string name = App.Ui(() => Misc.gFiles.MakeNextClipNameFromTemplate(0));
                // The name starts with the storage root, escaped so its path characters match
                // literally. With every field on, the counters 2, 3 and 5, and neither option set,
                // it is the root followed by "Act2_Scene3_Take5_Rec 1.mp4".
                Assert.Matches("^" + Regex.Escape(Misc.gStorageRoot) + pattern + @"\.mp4$", name);
            }
        }

        /// <summary>
        /// Template on with take off moves scene from 3 to 4 and leaves act and take alone;
        /// template off leaves all three counters at 2, 3 and 5, though every field is on.
        /// </summary>
        [Theory]
        [InlineData(true, true, true, false, 2, 4, 5)]
        [InlineData(false, true, true, true, 2, 3, 5)]
        public void OnlyTemplateNamingAdvancesACounter(bool template, bool act, bool scene, bool take, int act2, int scene2, int take2)
        {
            using (new SettingsSnapshot())
            {
                UseTemplate(template, act, scene, take);
                App.Ui(() => App.Form.IncrAutoNaming());
                Assert.Equal(new decimal[] { act2, scene2, take2 }, App.Ui(() => new[] { App.Form.FieldUpDown1.Value, App.Form.FieldUpDown2.Value, App.Form.FieldUpDown3.Value }));
            }
        }
    }
}
