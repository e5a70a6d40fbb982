/*
 * Checks WeatherDataModel against hand-worked values. Unit properties convert as soon as they are
 * set (Celsius to Fahrenheit, mmHg or hPa to PBar, Altitude to PBar when UseAltitude is on), while
 * dew point, absolute humidity and DAlt are produced by CalculateAsync. A fuel calculation on
 * EvterexRacerModel also recalculates its weather and raises the weather's CalculationUpdated
 * event. A missing input turns the dependent results into null instead of throwing.
 */
using System.Threading.Tasks;
using JalvoTo.Calculator.Model;
using Xunit;

namespace JalvoTo.Tests
{
    public class CalculatorWeatherTests
    {
        // Worked by hand. 77 °F (25 °C), 50 %, 29.92 inHg: Es = 31.675 hPa, E = 15.837 hPa,
        // P = 1013.208 hPa, air 1.17685 kg/m³. 10 °C, 80 %, 5000 ft: P = 24.8961 inHg = 843.079 hPa,
        // E = 9.8231 hPa, air 1.03268 kg/m³.
        [Fact]
        public async Task Results_MatchHandWorkedValues()
        {
            var sea = new WeatherDataModel { Fahrenheit = 77, RelativeHumidity = 50, PBar = 29.92 };
            await sea.CalculateAsync();
            Assert.Equal(13.842, sea.DewPointCelsius, 3);
            Assert.Equal(56.916, sea.DewPointFahrenheit, 3);
            Assert.Equal(11.511, sea.AbsoluteHumidity.Value, 3);
            Assert.Equal(1364.0, sea.DAlt.Value, 1);
            Assert.Equal(1.165, sea.Altitude.Value, 3);
            // 29.92 inHg × 25.4 = 759.968 mmHg.
            Assert.Equal(759.968, sea.mmHg, 3);
            // 29.92 inHg × 33.8639 = 1013.208 hPa.
            Assert.Equal(1013.208, sea.hPa, 3);

            // With UseAltitude on, the station pressure is derived from the 5000 ft altitude, not
            // entered, and Celsius 10 is shown as 50 °F.
            var high = new WeatherDataModel { Celsius = 10, RelativeHumidity = 80, UseAltitude = true, Altitude = 5000 };
            await high.CalculateAsync();
            Assert.Equal(50, high.Fahrenheit.Value, 9);
            Assert.Equal(24.8961, high.PBar.Value, 4);
            Assert.Equal(6.709, high.DewPointCelsius, 3);
            Assert.Equal(7.518, high.AbsoluteHumidity.Value, 3);
            Assert.Equal(5720.9, high.DAlt.Value, 1);
        }

        // 85 °F (29.444 °C) at 35 %: dew point 12.361 °C, as the weather panel shows after an edit.
        [Fact]
        public async Task FuelRecalculation_RaisesTheWeathersUpdateWithTheNewDewPoint()
        {
            var model = new EvterexRacerModel();
            // Calculating once before subscribing means the count below sees only the event that
            // the fuel recalculation causes.
            await model.Weather.CalculateAsync();
            var raised = 0;
            model.Weather.CalculationUpdated += (sender, e) => raised++;

            model.Weather.Fahrenheit = 85;
            model.Weather.RelativeHumidity = 35;
            // Only the fuel system is recalculated, yet the weather's results and its event are
            // updated as well.
            await model.FuelSystem.CalculateAsync();

            Assert.Equal(1, raised);
            Assert.Equal(12.361, model.Weather.DewPointCelsius, 3);
        }

        [Fact]
        public void Units_RoundTrip()
        {
            // 25 °C = 77 °F, −10 °C = 14 °F, and 762 mmHg / 25.4 = 30 inHg, all converted on
            // assignment without any calculation.
            var weather = new WeatherDataModel { Celsius = 25, FuelTempCelsius = -10, mmHg = 762 };
            Assert.Equal(77, weather.Fahrenheit.Value, 9);
            Assert.Equal(14, weather.FuelTempFahrenheit.Value, 9);
            Assert.Equal(30, weather.PBar.Value, 9);
            weather.FuelTempFahrenheit = 212;
            Assert.Equal(100, weather.FuelTempCelsius, 9);
            // 846.5975 hPa / 33.8639 = 25 inHg.
            weather.hPa = 846.5975;
            Assert.Equal(25, weather.PBar.Value, 9);

            // Pressure altitude of 25 inHg, then the pressure at that altitude.
            var altitude = weather.Altitude;
            weather.UseAltitude = true;
            weather.Altitude = altitude;
            // The round trip goes through the altitude formula, so the value matches only to two
            // decimals.
            Assert.Equal(25, weather.PBar.Value, 2);
        }

        [Fact]
        public async Task UnsetInputs_GiveNullResults_AndKeepTheDewPoint()
        {
            var weather = new WeatherDataModel { Fahrenheit = 77, RelativeHumidity = 50, PBar = 29.92 };
            await weather.CalculateAsync();
            CalculationUpdatedEventArgs raised = null;
            weather.CalculationUpdated += (sender, e) => raised = e;

            // Clearing the humidity turns the humidity-dependent results into null, while the dew
            // point keeps its last value.
            weather.RelativeHumidity = null;
            await weather.CalculateAsync();

            // The event is still raised, tagged as a weather calculation.
            Assert.Equal(CalculationProviderType.Weather, raised.Type);
            Assert.Null(weather.AbsoluteHumidity);
            Assert.Null(weather.DAlt);
            Assert.Equal(13.842, weather.DewPointCelsius, 3);

            weather.UseAltitude = true;
            weather.Altitude = null;
            // With UseAltitude on and no altitude, PBar is null and hPa reads 0.
            Assert.Null(weather.PBar);
            Assert.Equal(0, weather.hPa);
        }
    }
}
