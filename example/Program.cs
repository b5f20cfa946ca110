// The start: through Host it plays the game's part, sets each job of the mod going the way the
// game calls it, and prints what happened.
using System;
using System.Linq;
using System.Reflection;
using RimWorld;
using Verse;
using static Example.Host;

namespace Example
{
    public static class Program
    {
        public static void Main()
        {
            Map map = NewGame();
            foreach (FieldInfo field in AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType("Nyaron.NyaronDefof")).First(t => t != null).GetFields())
            {
                Console.WriteLine($"NyaronDefof.{field.Name} = {field.GetValue(null)}");
            }
            Console.WriteLine($"Storyteller {Find.Storyteller.def}, map {map.Size.x}x{map.Size.z}");
        }

        private static void Print(params Thing[] things)
        {
            foreach (Thing thing in things)
            {
                Console.WriteLine($"{thing.def} at {thing.Position}: {thing.HitPoints} hit points");
            }
        }
    }
}
