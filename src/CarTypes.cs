/*
 * Lists the selectable car types and hides premium ones in demo builds. The full list is built
 * once by the static constructor, and Get filters it on each call.
 */
using System.Collections.Generic;
using System.Linq;
using IXVITOR.FR;

public struct CarType
{
	public string Name;
	public string FullName;
	public bool Premium;
	
	public CarType(string name, string fullName, bool retailOnly)
	{
		Name = name;
		FullName = fullName;
		Premium = retailOnly;
	}
}

public static class CarTypes
{
	private static List<CarType> _carList;
	
	
	/// <summary>
	/// In demo mode this returns a new list holding only the non-premium types (Car and Van).
	/// Otherwise it returns the shared list itself, so a caller that changes it changes what every
	/// later call sees.
	/// </summary>
	public static List<CarType> Get()
	{
	    if (About.Demo)
	    {
            return _carList.Where(o => !o.Premium).ToList();
	    }
	    else
	    {
            return _carList;
	    }
	}
	
	
	static CarTypes()
	{
        _carList = new List<CarType>
                                 {
                                     new CarType{ Name = "FRCar", FullName = "Car", Premium=false },
                                     new CarType{ Name = "FRSports", FullName = "Sports", Premium=true },
                                     new CarType{ Name = "FRConvertible", FullName = "Convertible", Premium=true },
                                     new CarType{ Name = "FRVan", FullName = "Van", Premium=false }
                                 };
	}
}
