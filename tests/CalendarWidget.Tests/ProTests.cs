/*
 * Exercises the pro-tier features end to end: the colour picker reached from a widget's style
 * screen, the ColorPreference control on its own, settings export, share and import, the purchase
 * and donation rows, pending purchases, and the review prompt. Each test drives the app with text
 * commands through Run, then checks the printed screen or toasts and the stored
 * WidgetConfiguration or purchase state. Test parallelization is disabled, so every test sees the
 * same device data. Tests that change shared state, such as the install time, the review flag,
 * pending purchases or a blocking file, reset it in finally blocks.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Android.StandIn;
using CalendarWidget.CalendarWidgetApp.Purchases;
using CalendarWidget.CalendarWidgetApp.Reviews;
using CalendarWidget.CalendarWidgetApp.Widget;
using Plugin.InAppBilling;
using Plugin.StoreReview;
using SyviZo.Android.ColorPicker;
using Xunit;
using static CalendarWidget.Tests.PhoneHelper;

namespace CalendarWidget.Tests
{
    /// <summary>Colour picker, ColorPreference, import/export (pro), purchases and the review prompt (J17, J20-J22, J27).</summary>
    public class ProTests
    {
        /// <summary>
        /// The toast printed when a purchase flow ends without buying. The three purchase tests
        /// share it, so a wording change is made once.
        /// </summary>
        private const string NotBought = "toast \"An error occurred: Purchase was cancelled\"";

        [Fact]
        public void J17_PickerStartsAtStoredColourWithAlphaForBackgroundsOnlyAndCancelKeepsTheColour()
        {
            var id = AddWidget("AddCalendarWidgetContainer");
            // style is read again after the dialogs close, and the asserts pass, so its properties
            // reflect what the picker saved rather than a copy taken here.
            var style = new WidgetConfiguration(id).WidgetStyle;

            var picker = Run($"widget-tap {id} SettingsImageView", "tap GeneralStyleSettingsContainer", "tap widgetStyleConfigurationWidgetBackgroundColorPreview");
            // The background picker shows the stored int as eight hex digits, alpha included,
            // through the X8 format. For example, a stored 0x80FF0000 prints as #80FF0000.
            Assert.Contains($"color_picker_hex EditText \"#{style.BackgroundColor:X8}\"", picker);
            Run("type color_picker_hex #80FF0000", "button positive");
            // unchecked is needed because 0x80FF0000 exceeds int.MaxValue as a literal. The same
            // applies to every colour with a high alpha byte below.
            Assert.Equal(unchecked((int)0x80FF0000), style.BackgroundColor);
            Assert.Contains("CalendarComponentFrameLayout FrameLayout bg=#80FF0000", Widget(id));

            // The text colour picker offers six digits with no alpha: the default opaque white
            // 0xFFFFFFFF is shown as #FFFFFF.
            Assert.Contains("color_picker_hex EditText \"#FFFFFF\"", Run("tap widgetStyleConfigurationDefaultTextColorPreview"));
            // The negative button discards the typed value, so the stored text colour stays white.
            Run("type color_picker_hex #123456", "button negative");
            Assert.Equal(unchecked((int)0xFFFFFFFF), style.DefaultTextColor);

            // With the positive button the six-digit #123456 is saved as 0xFF123456, with an
            // opaque alpha byte added.
            Run("tap widgetStyleConfigurationDefaultTextColorPreview", "type color_picker_hex #123456", "button positive");
            Assert.Equal(unchecked((int)0xFF123456), style.DefaultTextColor);
            // A regex is used because the title text depends on today's date, while the colour
            // attribute does not.
            Assert.Matches("TitleTextView TextView \"[^\"]+\" textColor=#FF123456", Widget(id));
            Home();
        }

        [Fact]
        public void J27_ColorPreferenceSavesTheSelectedColourKeepsPresetsAndRaisesShowDialog()
        {
            Home();
            Run("start");
            // The preference is built directly with null attributes. Key names the stored slot
            // that JavaPreference.PersistedInt reads back.
            var preference = new ColorPreference(Host.TopActivity, null) { Key = "j27_colour" };
            preference.SetPresets(new[] { unchecked((int)0xFF112233), unchecked((int)0xFF445566) });
            // Presets round-trip in the order given, which fixes the indexes the dialog offers
            // below.
            Assert.Equal(new[] { unchecked((int)0xFF112233), unchecked((int)0xFF445566) }, preference.GetPresets());

            // OnColorSelected persists the colour at once. Its first argument is not checked by
            // this test.
            preference.OnColorSelected(0, unchecked((int)0xFF0000FF));
            Assert.Equal(unchecked((int)0xFF0000FF), JavaPreference.PersistedInt("j27_colour"));

            // Without a listener a tap opens the picker on its activity, offering the presets.
            Host.RunOnMain(() => JavaPreference.Click(preference));
            // The opened dialog prints the second preset's hex, so presets reach the picker.
            Assert.Contains("\"#445566\"", Run("dialog"));
            // "choose 1" selects preset index 1, which is 0xFF445566, and the positive button
            // persists it.
            Run("choose 1", "button positive");
            Assert.Equal(unchecked((int)0xFF445566), JavaPreference.PersistedInt("j27_colour"));

            ColorPreference.ShowDialogEventArgs shown = null;
            // Once a handler is attached, the click raises ShowDialog carrying the stored colour.
            // If no event fires, shown stays null and the assert fails on null.
            preference.ShowDialog += (_, e) => shown = e;
            Host.RunOnMain(() => JavaPreference.Click(preference));
            Assert.Equal(unchecked((int)0xFF445566), shown?.CurrentColor);

            // This uses the three-argument constructor on the same key. SaveValue from this second
            // instance overwrites the value the first one stored.
            new ColorPreference(Host.TopActivity, null, 0) { Key = "j27_colour" }.SaveValue(unchecked((int)0xFF778899));
            Assert.Equal(unchecked((int)0xFF778899), JavaPreference.PersistedInt("j27_colour"));
            Home();
        }

        [Fact]
        public void J20_ExportedSettingsAreSharedAndImportedIntoAnotherWidget()
        {
            var from = AddWidget("AddCalendarWidgetContainer");
            var to = AddWidget("AddCalendarWidgetContainer");
            // Only the source widget gets this colour. The target keeps its default, so finding
            // 0x8033AA55 there later proves the import worked.
            new WidgetConfiguration(from).WidgetStyle.BackgroundColor = unchecked((int)0x8033AA55);
            // Import and export are pro-only (J14 shows the row disabled), so the whole flow runs
            // with pro owned.
            WithPurchase(ItemType.InAppPurchase, ProductIds.ProVersion, () =>
            {
                var exported = Run($"widget-tap {from} SettingsImageView", "tap ImportExportSettingsContainer", "tap exportSettingsContainer");
                // The export path is taken from the toast text, because nothing else reports where
                // the file went.
                var path = Regex.Match(exported, "toast \"Settings saved to (.+)\"").Groups[1].Value;
                Assert.StartsWith(Path.Combine(Host.DataDirectory, "storage", "emulated", "0", "Settings"), path);
                // The file has no "BackgroundColor" text, yet the import at the end restores the
                // colour, so the file does not store it under that name.
                Assert.DoesNotContain("BackgroundColor", File.ReadAllText(path));

                Run("tap shareSettingsContainer");
                var shared = Host.StartedOutside.Last().DataString!["file://".Length..];
                Assert.Equal(File.ReadAllText(path).Length, File.ReadAllText(shared).Length);

                Home();
                // pick names the file chosen for the import tap that follows. The import runs on a
                // different widget from the one exported.
                var imported = Run($"widget-tap {to} SettingsImageView", "tap ImportExportSettingsContainer", $"pick {path}", "tap importSettingsContainer");
                Assert.Contains("toast \"Settings imported successfully\"", imported);
                Assert.Equal(unchecked((int)0x8033AA55), new WidgetConfiguration(to).WidgetStyle.BackgroundColor);
                Assert.Contains("CalendarComponentFrameLayout FrameLayout bg=#8033AA55", Widget(to));
            });
        }

        [Fact]
        public void J20_ExportFallsBackToTheNextFolderAndAnUnreadableFileIsNotLoaded()
        {
            var id = AddWidget("AddCalendarWidgetContainer");
            // A plain file is written where the first export folder would go, so that folder
            // cannot be created. The export then falls back to Documents/Settings.
            var blocker = Path.Combine(Host.DataDirectory, "storage", "emulated", "0", "Settings");
            var garbage = Path.Combine(Host.DataDirectory, "j20-garbage.txt");
            Directory.CreateDirectory(Path.GetDirectoryName(blocker));
            // A folder left there by an earlier export is deleted first, because File.WriteAllText
            // cannot replace a directory.
            if (Directory.Exists(blocker)) Directory.Delete(blocker, true);
            File.WriteAllText(blocker, "a file where the folder should be");
            File.WriteAllText(garbage, "not settings");
            try
            {
                WithPurchase(ItemType.InAppPurchase, ProductIds.ProVersion, () =>
                {
                    var exported = Run($"widget-tap {id} SettingsImageView", "tap ImportExportSettingsContainer", "tap exportSettingsContainer");
                    Assert.Contains($"toast \"Settings saved to {Path.Combine(Host.DataDirectory, "storage", "emulated", "0", "Documents", "Settings")}", exported);

                    // A file with text that is not settings gives the load-error toast instead of
                    // importing.
                    Assert.Contains("toast \"Unable to load settings from the file\"", Run($"pick {garbage}", "tap importSettingsContainer"));
                });
            }
            finally
            {
                // The blocking file is removed so later exports can use the first folder again.
                File.Delete(blocker);
            }
        }

        [Fact]
        public void J21_BuyProAndSubscribeNotBoughtShowTheToastAndUnlockNothing()
        {
            Home();
            var screen = Refresh();
            // A "\n" right after the quoted text means no flag such as " gone" follows, so the row
            // is visible. J21's other test checks the gone form.
            Assert.Contains("BuyProVersionContainer TextView \"Buy the Pro version\"\n", screen);
            Assert.Contains("SubscribeBasicYearlyDescription TextView \"Yearly subscription ($1.99)\"", screen);
            // The muffin donation row is hidden until pro is owned.
            Assert.Contains("BuyMuffinContainer TextView \"Buy me a muffin\" gone", screen);

            Assert.Contains(NotBought, Run("tap BuyProVersionContainer"));
            Assert.Contains(NotBought, Run("tap SubscribeBasicYearlyContainer"));
            // Neither cancelled flow enabled pro features, and the buy row is still visible.
            Assert.False(PurchasedProducts.ProFeaturesEnabled);
            Assert.Contains("BuyProVersionContainer TextView \"Buy the Pro version\"\n", Run("screen"));
            Home();
        }

        [Fact]
        public void J21_WithProOwnedTheMuffinIsOfferedAndDonatingNotBoughtShowsTheToast()
        {
            WithPurchase(ItemType.InAppPurchase, ProductIds.ProVersion, () =>
            {
                var screen = Run("screen");
                Assert.Contains("BuyProVersionContainer TextView \"Buy the Pro version\" gone", screen);
                Assert.Contains("BuyMuffinContainer TextView \"Buy me a muffin\"\n", screen);
                Assert.Contains(NotBought, Run("tap BuyMuffinContainer"));

                // The consume row removes the owned pro purchase: HasPro turns false and the buy
                // row comes back.
                Run("tap ConsumeProVersionContainer");
                Assert.False(PurchasedProducts.HasPro);
                Assert.Contains("BuyProVersionContainer TextView \"Buy the Pro version\"\n", Run("screen"));
            });
        }

        [Fact]
        public void J21_PendingPurchasesAreRetriedUntilPurchasedThenConsumedOrAcknowledged()
        {
            // Both purchases start pending. The muffin is a consumable, while pro is a one-time
            // in-app product.
            var muffin = Purchase(ItemType.InAppPurchaseConsumable, ProductIds.Muffin, PurchaseState.PaymentPending);
            var pro = Purchase(ItemType.InAppPurchase, ProductIds.ProVersion, PurchaseState.PaymentPending, false);
            try
            {
                Refresh();
                Assert.False(PurchasedProducts.HasPro);
                // After a refresh neither pending purchase unlocks pro, and both stay in the
                // billing list. The list is locked because it is shared with the billing code.
                lock (InAppBillingImplementation.TestPurchases) Assert.Equal(2, InAppBillingImplementation.TestPurchases.Count);

                // Flipping both to Purchased and idling the host for up to a second lets the app's
                // retry pick them up.
                muffin.State = pro.State = PurchaseState.Purchased;
                Host.RunUntilIdle(TimeSpan.FromSeconds(1));
                // Only pro is left: the muffin was consumed and removed from the list, while pro
                // was acknowledged and kept.
                lock (InAppBillingImplementation.TestPurchases) Assert.Equal(new[] { pro }, InAppBillingImplementation.TestPurchases.Select(p => p.Purchase));
                Assert.True(pro.IsAcknowledged);
                Assert.True(PurchasedProducts.HasPro);
                var screen = Run("screen");
                // The thank-you toast is read from the toast log, since it may have appeared
                // during the idle wait.
                Assert.Contains("toast \"Thank you for your purchase!\"", Run("toasts"));
                Assert.Contains("BuyMuffinContainer TextView \"Buy me a muffin\"\n", screen);
            }
            finally
            {
                Restore();
            }
        }

        [Fact]
        public void J22_RateTheAppRequestsAReviewOnceForLongTimeUsers()
        {
            var installed = Host.FirstInstallTime;
            try
            {
                Home();
                // With an install age of 25 the rate row is offered. J1 shows it is hidden at 5.
                Run("installed 25");
                var requests = StoreReviewImplementation.RequestCount;

                Run("start", "tap rate_the_app_container");
                // One tap sends exactly one review request to the store-review plugin.
                Assert.Equal(requests + 1, StoreReviewImplementation.RequestCount);
                Home();
                // After the request the review flag hides the row on later launches.
                Assert.DoesNotContain("rate_the_app_container", Run("start"));
            }
            finally
            {
                // The flag and install time are reset so tests that expect the rate row, such as
                // J1, still see it.
                ReviewsData.WasShown = false;
                Host.FirstInstallTime = installed;
                Home();
            }
        }
    }
}
