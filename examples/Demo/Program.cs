using System;
using System.Linq;

namespace Zenrolor.Maths.Demo
{
    /// <summary>
    /// Runs a method text on readings: Demo "Scale(2,1)" 1.5 3
    /// </summary>
    public class Program
    {
        public static void Main(string[] args)
        {
            var readings = args.Skip(1).Select(a => (object)double.Parse(a)).ToArray();
            var result = Factory.Instance.Execute(args[0], readings, "Demo");
            Console.WriteLine(result is object[] items ? string.Join(" ", items) : result);
        }
    }
}
