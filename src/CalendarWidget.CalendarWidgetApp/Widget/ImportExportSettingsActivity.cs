/*
 * Lets the user move one widget's settings in and out of a file. OnCreate must read the widget id
 * and build the WidgetConfiguration before the click handlers are attached, because every handler
 * works on that configuration. Export and share serialize the configuration to JSON and encrypt
 * it. Import reads a chosen file, decrypts it with the same key and copies its values onto the
 * existing configuration, then signals the widget.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using Android.Appwidget;
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using CalendarWidget.CalendarWidgetApp.Activities;
using CalendarWidget.CalendarWidgetApp.Encryption;
using CalendarWidget.CalendarWidgetApp.Intents;
using Newtonsoft.Json;
using Xamarin.Essentials;

namespace CalendarWidget.CalendarWidgetApp.Widget
{
    [Activity(Name = "com.belmevo.calendarwidgetapp.ImportExportSettingsActivity", Exported = true)]
    internal sealed class ImportExportSettingsActivity : BaseAppCompatActivity<ImportExportSettingsActivity>
    {
        /// <summary>
        /// Encrypt and Decrypt use this same key, so a file written here can be read back here;
        /// changing it makes earlier files unreadable.
        /// </summary>
        private const string EncryptionKey = "ENCRYPTION_KEY_PLACEHOLDER";
        private View ImportSettingsContainer { get; set; }
        private View ShareSettingsContainer { get; set; }
        private View ExportSettingsContainer { get; set; }

        private int _appWidgetId;
        private WidgetConfiguration _appWidgetConfiguration;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            Title = Resources.GetString(Resource.String.import_export);
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.import_export_settings_activity);
            InitializeComponents();
            // A missing extra gives the invalid id, and the activity closes because there is no
            // widget to work on.
            _appWidgetId = Intent?.GetIntExtra(IntentExtraKeys.AppWidgetId, AppWidgetManager.InvalidAppwidgetId) ?? AppWidgetManager.InvalidAppwidgetId;
            if (_appWidgetId == AppWidgetManager.InvalidAppwidgetId)
            {
                Finish();
                return;
            }
            _appWidgetConfiguration = new WidgetConfiguration(_appWidgetId);
            SetupComponents();
        }

        private void InitializeComponents()
        {
            ImportSettingsContainer = FindViewById(Resource.Id.importSettingsContainer);
            ShareSettingsContainer = FindViewById(Resource.Id.shareSettingsContainer);
            ExportSettingsContainer = FindViewById(Resource.Id.exportSettingsContainer);
        }

        private void SetupComponents()
        {
            // Each handler is an async lambda on an event, so the click returns at the first await
            // and an exception escaping the task is not passed back to the event source.
            ImportSettingsContainer.Click += async (_, _) => await ImportSettingsContainer_Click();
            ShareSettingsContainer.Click += async (_, _) => await ShareSettingsContainer_Click();
            ExportSettingsContainer.Click += async (_, _) => await ExportSettingsContainer_Click();
        }

        private async Task ImportSettingsContainer_Click()
        {
            await UsageLogger.AddActivityUserAction(nameof(ImportSettingsContainer_Click));
            try
            {
                // A null result, as when no file is chosen, skips the read; only the widget signal
                // below runs.
                var fileResult = await FilePicker.PickAsync();
                if (fileResult != null)
                {
                    await using var stream = await fileResult.OpenReadAsync();
                    var streamReader = new StreamReader(stream);
                    var encryptedContent = await streamReader.ReadToEndAsync();
                    var decryptedString = EncryptionService.Decrypt(encryptedContent, EncryptionKey);
                    // PopulateObject sets only the properties present in the JSON, so settings
                    // missing from the file keep this widget's current values.
                    JsonConvert.PopulateObject(decryptedString, _appWidgetConfiguration);
                    Toast.MakeText(this, Resources?.GetString(Resource.String.settings_imported_successfully), ToastLength.Long)?.Show();
                }
            }
            catch (Exception ex)
            {
                // Any failure in opening, reading, decrypting or parsing the file ends here with a
                // toast and a warning log.
                Toast.MakeText(this, Resources?.GetString(Resource.String.unable_to_load_settings_from_file), ToastLength.Long)?.Show();
                Logger.LogWarning("Unable to load settings. Ex: " + ex.Message, ex);
            }
            // Runs after success, failure or an empty pick alike.
            UpdateWidget();
        }

        private async Task ShareSettingsContainer_Click()
        {
            await UsageLogger.AddActivityUserAction(nameof(ShareSettingsContainer_Click));
            var resourcesString = Resources?.GetString(Resource.String.settings);
            // The timestamp uses dots and an underscore instead of colons so it is valid in a file
            // name; two shares in the same second write to the same path.
            var filename = $"{resourcesString} {DateTimeOffset.Now:yyyy-MM-dd_HH.mm.ss}.txt";
            var filepath = Path.Combine(FileSystem.CacheDirectory, filename);
            var content = GetSettingsContent();
            await File.WriteAllTextAsync(filepath, content);
            var shareFileRequest = new ShareFileRequest { Title = Title, File = new ShareFile(filepath) };
            await Share.RequestAsync(shareFileRequest);
        }

        private async Task ExportSettingsContainer_Click()
        {
            await UsageLogger.AddActivityUserAction(nameof(ExportSettingsContainer_Click));
            var filename = $"{DateTimeOffset.Now:yyyy-MM-dd_HH.mm.ss}.txt";
            var settingString = Resources?.GetString(Resource.String.settings) ?? "";
            // Candidate folders, each named after the localized settings string, are tried in this
            // order until one works. A null root becomes an empty string, so Path.Combine then
            // yields a relative path.
            var settingsDirectories = new[]
            {
                Path.Combine(Android.OS.Environment.ExternalStorageDirectory?.AbsolutePath ?? "", settingString),
                Path.Combine(Android.OS.Environment.GetExternalStoragePublicDirectory(Android.OS.Environment.DirectoryDocuments)?.AbsolutePath ?? "", settingString),
                Path.Combine(Android.OS.Environment.GetExternalStoragePublicDirectory(Android.OS.Environment.DirectoryDownloads)?.AbsolutePath ?? "", settingString),
                Path.Combine(Android.OS.Environment.DataDirectory?.AbsolutePath ?? "", settingString),
                Path.Combine(Android.OS.Environment.StorageDirectory.AbsolutePath, settingString)
            };
            var isSuccessful = false;
            foreach (var settingsDirectory in settingsDirectories)
            {
                var filepath = Path.Combine(settingsDirectory, filename);
                Logger.LogInfo("Saving setting to " + filepath);
                var content = GetSettingsContent();
                isSuccessful = await SaveFile(filepath, content);
                // The first directory that takes the file ends the loop; if none does,
                // isSuccessful stays false and the failure toast below is shown.
                if (isSuccessful)
                {
                    Toast.MakeText(this, string.Format(Resources?.GetString(Resource.String.settings_saved_at_ARG) ?? "", filepath), ToastLength.Long)?.Show();
                    break;
                }
            }

            if (!isSuccessful)
            {
                Toast.MakeText(this, Resources?.GetString(Resource.String.unable_to_save_settings), ToastLength.Long)?.Show();
            }
        }

        private string GetSettingsContent()
        {
            var json = JsonConvert.SerializeObject(_appWidgetConfiguration);
            return EncryptionService.Encrypt(json, EncryptionKey);
        }

        /// <summary>
        /// Returns false instead of throwing, so the caller can move on to the next directory; a
        /// missing directory is created first.
        /// </summary>
        private async Task<bool> SaveFile(string filepath, string content)
        {
            var directoryName = Path.GetDirectoryName(filepath);
            try
            {
                // A null or empty directory name is raised as an exception so it gets the same
                // false result as any I/O error below.
                if (string.IsNullOrEmpty(directoryName)) throw new DirectoryNotFoundException($"Cannot find directory for {filepath}");
                if (!Directory.Exists(directoryName)) Directory.CreateDirectory(directoryName);
                await File.WriteAllTextAsync(filepath, content);
                Logger.LogInfo("Settings saved to: " + filepath);
                return true;
            }
            catch (Exception ex)
            {
                Logger.LogInfo($"Failed to save to: {filepath}. Exception: {ex.Message}");
                return false;
            }
        }

        /// <summary>
        /// An empty bundle changes no stored option, but the update still makes the system send an
        /// options-changed broadcast for this widget to its provider.
        /// </summary>
        private void UpdateWidget()
        {
            var bundle = new Bundle();
            AppWidgetManager.GetInstance(this)?.UpdateAppWidgetOptions(_appWidgetId, bundle);
        }
    }
}
