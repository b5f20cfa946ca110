// Stands in for the game's cells and grids (Verse); the game brings the real ones.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Verse
{
    public enum AltitudeLayer
    {
        MoteOverhead
    }

    public struct IntVec3
    {
        public int x;
        public int y;
        public int z;

        public IntVec3(int x, int y, int z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static IntVec3 Invalid => new IntVec3(-1000, -1000, -1000);

        public static IntVec3 operator +(IntVec3 a, IntVec3 b) => new IntVec3(a.x + b.x, a.y + b.y, a.z + b.z);

        public Vector3 ToVector3() => new Vector3(x, y, z);

        public Vector3 ToVector3Shifted() => new Vector3(x + 0.5f, y, z + 0.5f);

        /// <summary>
        /// Here y is the enum's number, 0 for MoteOverhead, whereas the game takes the layer's
        /// height from AltitudeFor.
        /// </summary>
        public Vector3 ToVector3ShiftedWithAltitude(AltitudeLayer altitude) => new Vector3(x + 0.5f, (float)altitude, z + 0.5f);

        public float DistanceTo(IntVec3 other) => (float)Math.Sqrt((x - other.x) * (x - other.x) + (z - other.z) * (z - other.z));

        public override string ToString() => $"({x}, {y}, {z})";
    }

    public struct IntVec2
    {
        public int x;
        public int z;

        // Only North is stood in, and it leaves a size as it is.
        public IntVec2 RotatedBy(Rot4 rot) => this;

        public static implicit operator IntVec3(IntVec2 v) => new IntVec3(v.x, 0, v.z);
    }

    public struct Rot4
    {
        public static Rot4 North => new Rot4();
    }

    public struct CellRect
    {
        public int minX;
        public int minZ;
        public int maxX;
        public int maxZ;

        public bool InBounds(Map map) => new IntVec3(minX, 0, minZ).InBounds(map) && new IntVec3(maxX, 0, maxZ).InBounds(map);
    }

    public struct TargetInfo
    {
        public IntVec3 Cell;
        public Map Map;

        public TargetInfo(IntVec3 cell, Map map)
        {
            Cell = cell;
            Map = map;
        }
    }

    public struct LocalTargetInfo
    {
        public Thing Thing;
        private IntVec3 cell;

        public IntVec3 Cell => Thing?.Position ?? cell;

        public static implicit operator LocalTargetInfo(Thing thing) => new LocalTargetInfo { Thing = thing };

        public static implicit operator LocalTargetInfo(IntVec3 cell) => new LocalTargetInfo { cell = cell };
    }

    public static class GenAdj
    {
        public static readonly IntVec3[] AdjacentCells =
        {
            new IntVec3(0, 0, 1), new IntVec3(1, 0, 1), new IntVec3(1, 0, 0), new IntVec3(1, 0, -1),
            new IntVec3(0, 0, -1), new IntVec3(-1, 0, -1), new IntVec3(-1, 0, 0), new IntVec3(-1, 0, 1)
        };

        public static CellRect OccupiedRect(IntVec3 center, Rot4 rot, IntVec3 size)
        {
            CellRect rect = new CellRect { minX = center.x - (size.x - 1) / 2, minZ = center.z - (size.z - 1) / 2 };
            rect.maxX = rect.minX + size.x - 1;
            rect.maxZ = rect.minZ + size.z - 1;
            return rect;
        }
    }

    public static class GridsUtility
    {
        public static bool InBounds(this IntVec3 c, Map map) => c.x >= 0 && c.z >= 0 && c.x < map.Size.x && c.z < map.Size.z;

        public static bool Fogged(this IntVec3 c, Map map) => c.InBounds(map) && map.fogGrid[c.x, c.z];

        /// <summary>
        /// This stub builds a new list on each call, whereas the game returns its thing grid's own
        /// list for the cell.
        /// </summary>
        public static List<Thing> GetThingList(this IntVec3 c, Map map) => map.spawnedThings.Where(t => t.Position.Equals(c)).ToList();

        public static Pawn GetFirstPawn(this IntVec3 c, Map map) => c.GetThingList(map).OfType<Pawn>().FirstOrDefault();

        // A building that fills its cell blocks the view.
        public static bool CanBeSeenOver(this IntVec3 c, Map map) => !c.GetThingList(map).Any(t => t.def.fillPercent >= 1f);

        // The cells of the map, nearest to the given cell first.
        public static IEnumerable<IntVec3> CellsByDistance(this IntVec3 c, Map map) => map.AllCells.OrderBy(cell => cell.DistanceTo(c));
    }

    public static class Vector3Utility
    {
        public static IntVec3 ToIntVec3(this Vector3 v) => new IntVec3((int)v.x, 0, (int)v.z);

        public static float AngleToFlat(this Vector3 from, Vector3 to) => (float)(Math.Atan2(to.z - from.z, to.x - from.x) * 180.0 / Math.PI);
    }
}
