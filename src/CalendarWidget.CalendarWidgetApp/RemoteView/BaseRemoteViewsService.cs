/*
 * Gives remote-views services a logger resolved from the shared service provider. It also adds a
 * version-guarded helper that sets a view's layout height in RemoteViews. The base constructor
 * registers dependencies before it resolves anything, and it throws if the provider is still
 * missing.
 */
using System;
using Android.Content;
using Android.Util;
using Android.Widget;
using CalendarWidget.ApplicationManager;
using CalendarWidget.DependencyInjections;
using CalendarWidget.Logging.Abstractions;
using Microsoft.Extensions.DependencyInjection;

namespace CalendarWidget.CalendarWidgetApp.RemoteView
{
    public abstract class BaseRemoteViewsService<T> : RemoteViewsService
    {
        protected readonly ILogger<T> Logger; 
        
        protected BaseRemoteViewsService()
        {
            Log.Debug(GetType().FullName, $"Constructing {GetType().FullName}. " +
                                          $"Service provider is null {ApplicationConstants.ServiceProvider is null}.");

            // Registration runs on each construction, before the provider is checked.
            DependencyInjection.RegisterDependencies();
            
            Log.Debug(GetType().FullName, $"Dependencies injected. Service provider is null " +
                                          $"{ApplicationConstants.ServiceProvider is null}.");

            var message = $"Service provider is null {ApplicationConstants.ServiceProvider is null}";

            if (ApplicationConstants.ServiceProvider is null)
            {
                // Without a provider no logger can be resolved, so construction stops here.
                throw new Exception(message);
            }

            try
            {
                Logger = ApplicationConstants.ServiceProvider.GetRequiredService<ILogger<T>>();
            }
            catch (Exception e)
            {
                Log.Debug(GetType().FullName, $"Failed to get services: {e.Message}.");
                // The rethrown message carries the type argument's name and the provider state.
                throw new Exception($"Error constructing {typeof(T).FullName}. {message}. With error: {e.Message}");
            }
        }
    }

    public static class Methods
    {
        public static void SetViewLayoutHeight(this RemoteViews remoteViews, int viewId, int height, 
            ComplexUnitType units)
        {
            // RemoteViews.setViewLayoutHeight exists from API 31 on, so older versions skip this
            // and keep the layout's own height.
            if ((int) global::Android.OS.Build.VERSION.SdkInt < 31)
                return;
            
            // The int cast makes this resolve to the platform instance method rather than to this
            // extension again.
            remoteViews.SetViewLayoutHeight(viewId, height, (int) units);
        }
    }
}
