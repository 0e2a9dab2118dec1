/*
 * Writes a fixed platform label to the console when Test is called.
 */
using System;

namespace TestNamespace
{
    internal class ATestClass
    {
        public static void Test()
        {
            Console.WriteLine("Windows");
        }
    }
}
