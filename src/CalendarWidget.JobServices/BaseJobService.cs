/*
 * Base for Android job services that registers the app's dependencies on construction, then
 * resolves a logger typed by the subclass from the shared service provider. If the provider is
 * missing or resolution fails, construction aborts with an exception naming the type.
 */
using System;
using Android.App.Job;
using CalendarWidget.DependencyInjections;
using CalendarWidget.Logging.Abstractions;
using Microsoft.Extensions.DependencyInjection;

namespace CalendarWidget.JobServices;

public abstract class BaseJobService<T> : JobService
{
    protected readonly ILogger<T> Logger;

    protected BaseJobService()
    {
        DependencyInjection.RegisterDependencies();

        var message = $"Service provider in {typeof(T).FullName} is null {ApplicationManager.ApplicationConstants.ServiceProvider == null}";

        if (ApplicationManager.ApplicationConstants.ServiceProvider == null)
        {
            throw new Exception(message);
        }

        // The rethrown exception keeps only the inner error's message, not its stack.
        try
        {
            Logger = ApplicationManager.ApplicationConstants.ServiceProvider.GetRequiredService<ILogger<T>>();
        }
        catch (Exception e)
        {
            throw new Exception($"Error constructing {typeof(T).FullName}. " +
                $"{message}. With error: {e.Message}");
        }
    }
}
