/*
 * Builds a fixed palette of named car colours once, in the static constructor, so a colour can be
 * picked by list index or shown by name.
 */
using System.Collections.Generic;
using UnityEngine;

public struct CarColor
{
    public string Name;
    public Color Value;

    public CarColor(string name, Color color)
    {
        Name = name;
        Value = color;
    }
}

public static class CarColors
{
    /// <summary>
    /// Assigned once by the static constructor before first use; list order is the palette order,
    /// with Orange at index 0.
    /// </summary>
    public static List<CarColor> All;

    static CarColors()
    {
        List<CarColor> carColors = new List<CarColor>();

        carColors.Add(new CarColor("Orange", new Color32(250, 115, 0,255)));
        carColors.Add(new CarColor("Blue", Color.blue));
        carColors.Add(new CarColor("Red", Color.red));
        carColors.Add(new CarColor("Green", Color.green));
        carColors.Add(new CarColor("Yellow", Color.yellow));
        carColors.Add(new CarColor("Magenta", Color.magenta));
        carColors.Add(new CarColor("Black", Color.black));
        carColors.Add(new CarColor("Grey", Color.grey));
        carColors.Add(new CarColor("Cyan", Color.cyan));
        carColors.Add(new CarColor("White", Color.white));

        All = carColors;
    }
}
