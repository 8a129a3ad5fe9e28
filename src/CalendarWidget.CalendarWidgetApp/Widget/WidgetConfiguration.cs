/*
 * Reads and writes per-widget settings through WidgetDataManager, keyed by the widget id and a
 * string built from the class name and the property name. WidgetConfiguration bundles the general
 * settings with style, calendar and agenda sub-configurations for the same id. It also derives the
 * permissions the widget's type needs and which of them are not yet granted. DataManagerKeys
 * builds keys for values that are not tied to a property.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Android.Appwidget;
using Android.Content;
using Android.Graphics;
using CalendarWidget.CalendarWidgetApp.Agenda;
using CalendarWidget.CalendarWidgetApp.ApplicationPermissions;
using CalendarWidget.CalendarWidgetApp.Calendar;
using CalendarWidget.CalendarWidgetApp.Configurations;
using JetBrains.Annotations;

namespace CalendarWidget.CalendarWidgetApp.Widget;

public class WidgetStyleConfiguration : BaseConfiguration<WidgetStyleConfiguration>, IWidgetStyle
{
    public WidgetStyleConfiguration(int appWidgetId) : base(appWidgetId)
    {
    }

    public bool BackgroundColorEnabled
    {
        // CallerMemberName makes each key the class's full name plus the property name, for
        // example "...WidgetStyleConfiguration.BackgroundColorEnabled". Renaming a property
        // therefore orphans its stored value.
        get => WidgetDataManager.GetBoolValue(_appWidgetId, this.GetKey(), true);
        set
        {
            // The current stored value is read before the write so the change can be logged
            // against it.
            this.LogIfPropertyChanged(this.BackgroundColorEnabled, value);
            WidgetDataManager.SetValue(_appWidgetId, this.GetKey(), value);
        }
    }

    public int BackgroundColor
    {
        // Unset colors default to black with alpha 68 out of 255, a translucent dark background.
        get => WidgetDataManager.GetIntValue(_appWidgetId, this.GetKey(), new Color(0, 0, 0, 68).ToArgb());
        set
        {
            this.LogIfPropertyChanged(this.BackgroundColor, value);
            WidgetDataManager.SetValue(_appWidgetId, this.GetKey(), value);
        }
    }

    public int DefaultTextColor
    {
        get => WidgetDataManager.GetIntValue(_appWidgetId, this.GetKey(), Color.White.ToArgb());
        set
        {
            this.LogIfPropertyChanged(this.DefaultTextColor, value);
            WidgetDataManager.SetValue(_appWidgetId, this.GetKey(), value);
        }
    }

    private string GetKey([CallerMemberName] string key = "")
    {
        return GetType().FullName + "." + key;
    }
}

public class WidgetConfiguration : BaseConfiguration<WidgetConfiguration>
{
    public WidgetConfiguration(int appWidgetId) : base(appWidgetId)
    {
        this.WidgetStyle = new WidgetStyleConfiguration(appWidgetId);
        this.CalendarComponent = new CalendarComponentConfiguration(appWidgetId);
        this.AgendaComponent = new AgendaComponentConfiguration(appWidgetId);
    }

    public bool ShouldShowConfiguration
    {
        get => WidgetDataManager.GetBoolValue(_appWidgetId, this.GetKey(), false);
        set => WidgetDataManager.SetValue(_appWidgetId, this.GetKey(), value);
    }

    public bool WidgetIsAdded
    {
        get => WidgetDataManager.GetBoolValue(_appWidgetId, this.GetKey(), false);
        set => WidgetDataManager.SetValue(_appWidgetId, this.GetKey(), value);
    }

    /// <summary>
    /// Reads 0 as the type when none has been stored yet.
    /// </summary>
    public WidgetTypes WidgetType => (WidgetTypes)WidgetDataManager.GetIntValue(_appWidgetId, this.GetKey(), 0);
    public void SetWidgetType(WidgetTypes widgetType)
    {
        // Passes nameof(WidgetType) explicitly because CallerMemberName here would give
        // "SetWidgetType", which differs from the getter's key.
        var existingWidgetType = WidgetDataManager.GetNullableIntValue(_appWidgetId, this.GetKey(nameof(WidgetType)), null);
        if (existingWidgetType is not null)
        {
            // Type already set, we don't want to overwrite existing configurations by mistake on an update.
            return;
        }

        WidgetDataManager.SetValue(_appWidgetId, this.GetKey(nameof(WidgetType)), (int)widgetType);
    }

    public IReadOnlyCollection<long> SelectedCalendars
    {
        // Never returns null; a widget with no stored selection gets an empty list.
        get => WidgetDataManager.GetCollection<long>(_appWidgetId, this.GetKey()) ?? new List<long>();
        set
        {
            this.LogIfCollectionChanged(this.SelectedCalendars, value);
            WidgetDataManager.SetCollection(_appWidgetId, this.GetKey(), value);
        }
    }
    
    [NotNull]
    public IReadOnlyCollection<Permission> GetRequiredPermissions()
    {
        var permissions = new List<Permission>();

        // A type may carry both an agenda and a calendar, so both lists can be added. Distinct
        // then removes permissions that appear in both.
        if (this.WidgetType.HasAgenda())
        {
            permissions.AddRange(this.AgendaComponent.RequiredPermissions);
        }

        if (this.WidgetType.HasCalendar())
        {
            permissions.AddRange(this.CalendarComponent.RequiredPermissions);
        }

        return permissions.Distinct().ToList();
    }

    [NotNull]
    public IReadOnlyCollection<Permission> GetMissingPermissions()
    {
        var requiredPermissions = this.GetRequiredPermissions();
        // Checked against the current grant state on every call; nothing is cached.
        return requiredPermissions.Where(permission => !PermissionsService.IsPermissionGranted(permission)).ToList();
    }
    
    public WidgetStyleConfiguration WidgetStyle { get; }
    public CalendarComponentConfiguration CalendarComponent { get; }
    public AgendaComponentConfiguration AgendaComponent { get; }

    private string GetKey([CallerMemberName] string key = "")
    {
        return GetType().FullName + "." + key;
    }
}

public static class DataManagerKeys
{
    public static string CalendarDisplayMonth => GetKey(nameof(CalendarDisplayMonth));

    private static string GetKey(string key)
    {
        // Fixed namespace prefix, so these keys do not depend on any class name.
        return "com.belmevo.calendarwidgetapp.DataManagerKeys." + key;
    }
}
