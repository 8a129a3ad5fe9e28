using Android.Content;
using Android.Widget;
using CalendarWidget.CalendarWidgetApp.ApplicationPermissions;
using System;
using CalendarWidget.CalendarWidgetApp.Localization;
using CalendarWidget.Logging.Abstractions;
using CoordinateSharp;
using Microsoft.Extensions.DependencyInjection;
using System.Collections.Generic;
using CalendarWidget.CalendarWidgetApp.Widget;

namespace CalendarWidget.CalendarWidgetApp.Calendar;

/// <summary>
/// Builds the sun grid for one widget as a square of GridSize rows by GridSize columns, with the
/// sun image placed in the single cell that matches the sun's current altitude and azimuth.
/// </summary>
public class SunGridBuilder
{
    private const int GridSize = 21;
    private readonly Context _context;
    private readonly int _appWidgetId;
    private readonly ILogger<SunGridBuilder> _logger;
    private readonly Type _broadcastReceiver;
    private readonly WidgetConfiguration _widgetConfiguration;

    public SunGridBuilder(Context context, Type broadcastReceiver, int appWidgetId)
    {
        _context = context;
        _broadcastReceiver = broadcastReceiver;
        _logger = global::CalendarWidget.ApplicationManager.ApplicationConstants.ServiceProvider.GetRequiredService<ILogger<SunGridBuilder>>();
        _appWidgetId = appWidgetId;
        _widgetConfiguration = new WidgetConfiguration(_appWidgetId);
    }

    /// <summary>
    /// Returns an empty collection when there is no last known location, when the sun is down, or
    /// when sunrise or sunset cannot be found, so the caller has to cope with zero rows.
    /// </summary>
    public IReadOnlyCollection<RemoteViews> GetGridRows()
    {
        List<RemoteViews> remoteViews = [];

        // The sun is always placed for the current moment in UTC, and CoordinateSharp is handed
        // that UTC time.
        DateTime utcNow = DateTimeOffset.UtcNow.DateTime;
        (int? x, int? y) = GetSunPosition(utcNow);

        if (x == null || y == null)
        {
            return remoteViews;
        }

        for (int rowIndex = 0; rowIndex < GridSize; rowIndex++)
        {
            RemoteViews row;

            // Row 0 is the top of the grid, and GetSunPosition has already flipped y so that
            // higher altitude gives a smaller row index.
            if (rowIndex == y)
            {
                //build sun row
                row = new RemoteViews(_context.PackageName ?? "", Resource.Layout.sun_grid_row);
                BuildCells(row, Resource.Id.SunGridRow, true, x.Value);
            }
            else
            {
                //build normal row
                row = new RemoteViews(_context.PackageName ?? "", Resource.Layout.normal_grid_row);
                BuildCells(row, Resource.Id.NormalGridRow, false, x.Value);
            }

            remoteViews.Add(row);
        }

        return remoteViews;
    }

    /// <summary>
    /// Adds GridSize cells to the container. Only the sun row gets the sun image, at column
    /// position; every other cell uses the plain cell layout.
    /// </summary>
    private void BuildCells(RemoteViews row, int rowContainerId, bool isSunRow, int position)
    {
        for (int columnIndex = 0; columnIndex < GridSize; columnIndex++)
        {
            RemoteViews cell;

            if (isSunRow && columnIndex == position)
            {
                cell = new RemoteViews(_context.PackageName ?? "", Resource.Layout.sun_grid_cell);
                var sun = new RemoteViews(_context.PackageName ?? "", Resource.Layout.sun_grid_image);
                sun.SetImageViewResource(Resource.Id.Sun, Resource.Drawable.ic_sun);
                
                cell.AddView(Resource.Id.SunGridCell, sun);
                
            }
            else
            {
                cell = new RemoteViews(_context.PackageName ?? "", Resource.Layout.normal_grid_cell);
            }

            row.AddView(rowContainerId, cell);
        }
    }

    private void SunPositionsTest()
    {
        DateTime previousDay = new DateTime(2023, 2, 10, 2, 0, 0);

        for (int index = 0; index < 41; index++)
        {
            GetSunPosition(previousDay + TimeSpan.FromMinutes(30 * index));
        }
    }

    /// <summary>
    /// Maps the relative position onto grid indices, with x counted from the left and y from the
    /// top. For example, a relative value of 0.5 with GridSize 21 gives floor(10.5) = 10. y is then
    /// 20 - 10 = 10.
    /// </summary>
    private (int? x, int? y) GetSunPosition(DateTime datetime)
    {
        var (xRelative, yRelative) = GetSunRelativePosition(datetime);

        if (xRelative.HasValue == false || yRelative.HasValue == false)
        {
            return (null, null);
        }

        // Clamping to GridSize - 1 keeps a relative value of exactly 1.0 inside the grid
        // (floor(21) = 21 becomes 20). y is also kept at 0 or above, as the sun counts as up just
        // below the horizon; negative or NaN x values are not clamped.
        int x = Math.Min((int)Math.Floor(xRelative.Value * GridSize), GridSize - 1);
        // The flip puts a high sun near the top row. For example, an altitude ratio of 0.9 gives
        // floor(18.9) = 18, so the row is 20 - 18 = 2.
        int y = GridSize - 1 - Math.Clamp((int)Math.Floor(yRelative.Value * GridSize), 0, GridSize - 1);

        _logger.LogInfo($"At Time {datetime:s} Sun position ({x},{y}) relative ({xRelative},{yRelative})");

        return (x, y);
    }

    /// <summary>
    /// Returns x and y as fractions, nominally 0 to 1. y is the altitude divided by 90. x is the
    /// azimuth over 360 when the sun never sets or never rises, and otherwise how far the sun has
    /// moved between the day's sunrise and sunset.
    /// </summary>
    private static (double? xRelative, double? yRelative) GetSunRelativePosition(DateTime datetime)
    {
        var currentLocation = Location.LocationService.LastKnownLocation;

        if (currentLocation == null)
        {
            return (null, null);
        }

        (double latitude, double longitude) = currentLocation.Value;

        Coordinate coordinate = new(latitude, longitude, datetime);

        // Below the horizon there is no sun to draw, so the caller treats null as meaning no grid.
        if (coordinate.CelestialInfo.IsSunUp == false)
        {
            return (null, null);
        }

        //Y position is sun altitude, values -90 to 90. Relative value is between 0 to 1.
        double yRelative = coordinate.CelestialInfo.SunAltitude / 90;

        // When there is no sunrise/sunset pair, the full 0 to 360 compass range is used for x
        // instead.
        if (coordinate.CelestialInfo.SunCondition is CelestialStatus.NoSet or CelestialStatus.NoRise or CelestialStatus.UpAllDay)
        {
            //X position is sun azimuth, values 0 to 360
            double azimuthRelative = coordinate.CelestialInfo.SunAzimuth / 360;

            return (azimuthRelative, yRelative);
        }

        //X position is sun azimuth, values 0 to 360
        //Need to calculate sun position relative to sunrise and sunset.
        //Because of dynamic timezone and location change simple calculations can't be used.
        DateTime? sunrise = coordinate.CelestialInfo.SunRise;
        DateTime? sunset = coordinate.CelestialInfo.SunSet;

        if (sunrise == null || sunset == null)
        {
            return (null, null);
        }

        // The azimuth is computed at the exact sunrise and sunset moments, so the span adapts to
        // the location and the season.
        var sunriseCoordinate = new Coordinate(latitude, longitude, sunrise.Value);
        var sunsetCoordinate = new Coordinate(latitude, longitude, sunset.Value);

        double azimuthDifferenceBetweenSunriseAndSunset = sunsetCoordinate.CelestialInfo.SunAzimuth - sunriseCoordinate.CelestialInfo.SunAzimuth;
        double azimuthDifferenceBetweenSunriseAndCurrent = coordinate.CelestialInfo.SunAzimuth - sunriseCoordinate.CelestialInfo.SunAzimuth;

        if (latitude < 0)
        {
            //Southern hemisphere
            //azimuth starts from north: In northern hemisphere sun rises in east and sets in west so angle moves from 0 to 180 degrees
            //and from 360 to 180. In southern hemisphere sun rises in west and sets in east so angle moves is in reverse order.
            //For test purposes first change pattern to northern hemisphere
            azimuthDifferenceBetweenSunriseAndSunset = 360 - azimuthDifferenceBetweenSunriseAndSunset; //Fix pattern
            azimuthDifferenceBetweenSunriseAndCurrent = sunriseCoordinate.CelestialInfo.SunAzimuth - coordinate.CelestialInfo.SunAzimuth; //Fix reverse order
            // After the sign flip the azimuth can wrap past 0. Adding 360 keeps the current offset
            // on the same side as the 360-adjusted span.
            if (coordinate.CelestialInfo.SunAzimuth > sunsetCoordinate.CelestialInfo.SunAzimuth)
            {
                azimuthDifferenceBetweenSunriseAndCurrent += 360;
            }
        }

        // For example, with sunrise at 90, sunset at 270 and the sun at 180, x = 90 / 180 = 0.5. A
        // span of 0 would make the result infinite or NaN.
        double xRelative = azimuthDifferenceBetweenSunriseAndCurrent / azimuthDifferenceBetweenSunriseAndSunset;

        if (latitude < 0)
        {
            //Southern hemisphere
            //Now azimuth order is reversed.
            xRelative = 1 - xRelative;
        }

        return (xRelative, yRelative);
    }
}
