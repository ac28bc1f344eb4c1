using System;
using System.Collections.Generic;

namespace BradaDex
{
    /// <summary>
    /// The preset platform maps. Each layer is a square of column heights (0 = no block), written
    /// here as rows of digits; AddGeoActorsFromMap puts a height h block of layer k at slice
    /// h + k - 1, so stacked layers make hills and steps.
    /// </summary>
    public class MapManager
    {
        public enum MapName
        {
            Twin,
            Zoo,
            ThinBorder,
            Border,
            BearCrazy,
            BearCrazy2,
            GetBig1,
            GetBig2,
            LittleCousins1,
            Beach,
            Pyramid,
        }

        private static Map[] sMaps = new Map[Enum.GetValues(typeof(MapName)).Length];

        public static void GenerateHeightMaps()
        {
            // Two matching pairs of pads.
            sMaps[(int)MapName.Twin] = CreateMap(
                "0000000000 0110000110 0110000110 0000000000 0000000000 0000000000 0000000000 0110000110 0110000110 0000000000");
            // Four pens with open sides.
            sMaps[(int)MapName.Zoo] = CreateMap(
                "0000000000 0111001110 0100000010 0100000010 0000000000 0000000000 0100000010 0100000010 0111001110 0000000000");
            sMaps[(int)MapName.ThinBorder] = CreateMap(
                "111111111111 100000000001 100000000001 100000000001 100000000001 100000000001 100000000001 100000000001 100000000001 100000000001 100000000001 111111111111");
            sMaps[(int)MapName.Border] = CreateMap(
                "1111111111 1000000001 1000000001 1000000001 1000000001 1000000001 1000000001 1000000001 1000000001 1111111111");
            // Three hills, one layer a step.
            sMaps[(int)MapName.BearCrazy] = CreateMap(
                "0000000000 0111000000 0111000110 0111000110 0000000000 0000011100 0000011100 0110011100 0110000000 0000000000",
                "0000000000 0000000000 0010000000 0000000000 0000000000 0000000000 0000001000 0000000000 0000000000 0000000000",
                "0000000000 0000000000 0000000000 0000000000 0000000000 0000000000 0000001000 0000000000 0000000000 0000000000");
            // A few tall pillars.
            sMaps[(int)MapName.BearCrazy2] = CreateMap(
                "00000000 00000010 01000000 00000000 00000000 00010000 00000001 10000000");
            // Steps rising towards one corner.
            sMaps[(int)MapName.GetBig1] = CreateMap(
                "00000000 00000000 00000000 00000000 00000000 00000011 00000111 00001111",
                "00000000 00000000 00000000 00000000 00000000 00000000 00000001 00000011");
            sMaps[(int)MapName.GetBig2] = CreateMap(
                "00000000 01000100 00000000 00100010 00000000 01000000 00010000 00000000");
            // A tower with a stair around it.
            sMaps[(int)MapName.LittleCousins1] = CreateMap(
                "00000000 00000000 00111100 00111100 00111100 00111100 01000000 00000000",
                "00000000 00000000 00111100 00111100 00111100 00111100 00000000 00000000",
                "00000000 00000000 00111100 00111100 00111100 00111100 00000000 00000000",
                "00000000 00000000 00001100 00001100 00000000 00000000 00000000 00000000",
                "00000000 00000000 00001000 00000000 00000000 00000000 00000000 00000000");
            // Dunes rising from the water to one side.
            sMaps[(int)MapName.Beach] = CreateMap(
                "0000000000 0000000000 0000000000 0000000000 0000000000 0000000000 1111111111 1111111111 1111111111 1111111111",
                "0000000000 0000000000 0000000000 0000000000 0000000000 0000000000 0000000000 1111111111 1111111111 1111111111",
                "0000000000 0000000000 0000000000 0000000000 0000000000 0000000000 0000000000 0000000000 0111111110 0111111110");
            sMaps[(int)MapName.Pyramid] = CreateMap(
                "00000000 01111110 01111110 01111110 01111110 01111110 01111110 00000000",
                "00000000 00000000 00111100 00111100 00111100 00111100 00000000 00000000",
                "00000000 00000000 00000000 00011000 00011000 00000000 00000000 00000000");
        }

        public static Map GetMap(MapName mapName)
        {
            return sMaps[(int)mapName];
        }

        /// <summary>
        /// One layer per string, rows parted by spaces, one digit a column.
        /// </summary>
        private static Map CreateMap(params string[] layers)
        {
            Map map = new Map();
            map.mLevels = new List<MapLevel>();
            foreach (string layer in layers)
            {
                string digits = layer.Replace(" ", "");
                int[] data = new int[digits.Length];
                for (int i = 0; i < digits.Length; i++)
                {
                    data[i] = digits[i] - '0';
                }
                map.mLevels.Add(new MapLevel(data));
            }
            return map;
        }
    }
}
