/*
 * Declares a service class in the Data namespace with no members.
 */
namespace AsyncGrid.Data
{
    public class WeatherForecastService
    {
    }
}
