// Stands in for the game's defs and its loader (Verse); the game brings the real ones.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using RimWorld;

namespace Verse
{
    public class Def
    {
        public string defName;

        public override string ToString() => defName;
    }

    public class ThingDef : Def
    {
        public Type thingClass = typeof(ThingWithComps);
        public ThingCategory category;
        public float fillPercent;
        public IntVec2 size = new IntVec2 { x = 1, z = 1 };
        public List<CompProperties> comps = new List<CompProperties>();
        public List<ThingCategoryDef> thingCategories = new List<ThingCategoryDef>();
        public List<VerbProperties> verbs = new List<VerbProperties>();
        public List<Tool> tools = new List<Tool>();
        public ProjectileProperties projectile;
        public bool MadeFromStuff;
    }

    public enum ThingCategory
    {
        None,
        Item
    }

    public class ThingCategoryDef : Def
    {
    }

    public class SoundDef : Def
    {
    }

    public class DamageDef : Def
    {
    }

    public class MessageTypeDef : Def
    {
    }

    public class ToolCapacityDef : Def
    {
    }

    public class HediffDef : Def
    {
        public Type hediffClass = typeof(Hediff);
        public List<HediffCompProperties> comps = new List<HediffCompProperties>();
    }

    public class ManeuverDef : Def
    {
        public ToolCapacityDef requiredCapacity;
        public VerbProperties verb;
    }

    public class VerbProperties
    {
        public Type verbClass;
        public ThingDef defaultProjectile;
        public DamageDef meleeDamageDef;
    }

    public class Tool
    {
        public List<ToolCapacityDef> capacities = new List<ToolCapacityDef>();
        public float power;
    }

    public class ProjectileProperties
    {
        public float speed = 1f;
        public DamageDef damageDef;
        public int damageAmountBase = 1;
        public float armorPenetrationBase;
        public float explosionRadius;
        public SoundDef soundExplode;
        public ThingDef postExplosionSpawnThingDef;
        public float postExplosionSpawnChance;
        public int postExplosionSpawnThingCount = 1;
        public ThingDef preExplosionSpawnThingDef;
        public float preExplosionSpawnChance;
        public int preExplosionSpawnThingCount = 1;
        public bool applyDamageToExplosionCellsNeighbors;
        public float explosionChanceToStartFire;
        public bool explosionDamageFalloff;
    }

    public static class DefDatabase<T> where T : Def
    {
        public static IEnumerable<T> AllDefs => DefLoader.AllDefs.OfType<T>();

        /// <summary>
        /// A missing name throws here, whereas the game's GetNamed logs an error and returns null.
        /// </summary>
        public static T GetNamed(string defName) => (T)DefLoader.Named(typeof(T), defName);
    }

    public static class Translator
    {
        public static string Translate(this string key) => DefLoader.Keyed.TryGetValue(key, out string text) ? text : key;
    }

    // Loads mod folders as the game does: the code in Assemblies/, every def in Defs/**/*.xml, the
    // keyed strings in Languages/English/Keyed/; then it fills each [DefOf] class.
    public static class DefLoader
    {
        public static readonly List<Def> AllDefs = new List<Def>();
        public static readonly Dictionary<string, string> Keyed = new Dictionary<string, string>();
        private static readonly List<Action> crossRefs = new List<Action>();

        public static void LoadFolders(params string[] folders)
        {
            foreach (string folder in folders)
            {
                string assemblies = Path.Combine(folder, "Assemblies");
                foreach (string dll in Directory.Exists(assemblies) ? Directory.GetFiles(assemblies, "*.dll") : new string[0])
                {
                    if (!AppDomain.CurrentDomain.GetAssemblies().Any(a => a.GetName().Name == Path.GetFileNameWithoutExtension(dll)))
                    {
                        Assembly.LoadFrom(dll);
                    }
                }
                foreach (XElement element in Elements(Path.Combine(folder, "Defs")))
                {
                    AllDefs.Add((Def)Read(element, FindType(element.Name.LocalName)));
                }
                foreach (XElement element in Elements(Path.Combine(folder, "Languages", "English", "Keyed")))
                {
                    Keyed[element.Name.LocalName] = element.Value;
                }
            }
            crossRefs.ForEach(resolve => resolve());
            crossRefs.Clear();
            foreach (Type type in GameTypes().Where(t => t.IsDefined(typeof(DefOf), false)))
            {
                foreach (FieldInfo field in type.GetFields(BindingFlags.Public | BindingFlags.Static))
                {
                    field.SetValue(null, Named(field.FieldType, field.Name));
                }
            }
        }

        /// <summary>
        /// An unknown name throws here. That includes DefOf fields, for which the game only logs an
        /// error.
        /// </summary>
        public static Def Named(Type type, string defName)
        {
            return AllDefs.FirstOrDefault(d => type.IsInstanceOfType(d) && d.defName == defName) ?? throw new InvalidOperationException($"No {type.Name} named {defName}");
        }

        private static IEnumerable<XElement> Elements(string directory)
        {
            return Directory.Exists(directory) ? Directory.GetFiles(directory, "*.xml", SearchOption.AllDirectories).SelectMany(file => XDocument.Load(file).Root.Elements()) : Enumerable.Empty<XElement>();
        }

        private static IEnumerable<Type> GameTypes()
        {
            Assembly game = typeof(Def).Assembly;
            return AppDomain.CurrentDomain.GetAssemblies().Where(a => a == game || a.GetReferencedAssemblies().Any(r => r.Name == game.GetName().Name)).SelectMany(a => a.GetTypes());
        }

        private static Type FindType(string name)
        {
            return GameTypes().FirstOrDefault(t => t.FullName == name || t.FullName == "Verse." + name || t.FullName == "RimWorld." + name) ?? throw new InvalidOperationException("Unknown type " + name);
        }

        private static object Read(XElement element, Type type)
        {
            // Only the Class attribute is read. Name, ParentName and Abstract, which the game uses
            // to merge inherited defs, have no effect here, so an abstract def is loaded like any
            // other.
            XAttribute typeName = element.Attribute("Class");
            type = typeName != null ? FindType(typeName.Value) : type;
            if (type == typeof(Type))
            {
                return FindType(element.Value);
            }
            if (type == typeof(string) || type.IsPrimitive || type.IsEnum)
            {
                return type.IsEnum ? Enum.Parse(type, element.Value) : Convert.ChangeType(element.Value, type, CultureInfo.InvariantCulture);
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList list = (IList)Activator.CreateInstance(type);
                Type itemType = type.GetGenericArguments()[0];
                foreach (XElement item in element.Elements("li"))
                {
                    int index = list.Add(null);
                    Set(item, itemType, value => list[index] = value);
                }
                return list;
            }
            object obj = Activator.CreateInstance(type);
            foreach (XElement child in element.Elements())
            {
                string name = child.Name.LocalName;
                FieldInfo field = type.GetField(name, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance) ?? throw new InvalidOperationException($"{type.Name} has no field {name}");
                Set(child, field.FieldType, value => field.SetValue(obj, value));
            }
            return obj;
        }

        // A def named in a field is looked up once every file is read.
        private static void Set(XElement element, Type type, Action<object> set)
        {
            if (typeof(Def).IsAssignableFrom(type))
            {
                crossRefs.Add(() => set(Named(type, element.Value)));
            }
            else
            {
                set(Read(element, type));
            }
        }
    }
}
