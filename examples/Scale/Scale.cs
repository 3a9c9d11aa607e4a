/*
 * Plug-in that converts each reading to a double, multiplies it by the first parameter and adds
 * the second (or zero), then returns the results as a new array in reading order.
 */
using System;
using System.Globalization;
using System.Linq;

namespace Zenrolor.Maths.Examples
{
    /// <summary>
    /// Example plug-in: each reading times parameters[0], plus parameters[1] when given.
    /// </summary>
    public class Scale : IMath
    {
        public string Name => "Scale";
        public string Caption => "Scale";

        public object Execute(string[] parameters, object[] buff, string equipBrand)
        {
            var factor = double.Parse(parameters[0], CultureInfo.InvariantCulture);
            // With parameters 2 and 1, readings 1.5 and 3 become 4 and 7.
            var offset = parameters.Length > 1 ? double.Parse(parameters[1], CultureInfo.InvariantCulture) : 0;
            return buff.Select(b => (object)(Convert.ToDouble(b, CultureInfo.InvariantCulture) * factor + offset)).ToArray();
        }
    }
}
