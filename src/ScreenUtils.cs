/*
 * Lists the display's supported modes, keeping the first mode found for each size and sorting by
 * width then height. Example: 1280x720 at 60 Hz and at 144 Hz give one entry.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
	
public static class ScreenUtils
{
	public static List<Resolution> GetResolutions ()
	{
		// Include only one resolution per width and height, remove duplicates
		var resolutions = new List<Resolution>();
        foreach (var res in Screen.resolutions) {
        	var duplicate = resolutions.Any(o => o.width == res.width && o.height == res.height);
        	if (!duplicate) {
	        	resolutions.Add(res);
    		}
        }

        resolutions = resolutions.OrderBy(o => o.width).ThenBy(o => o.height).ToList();
        return resolutions;
	}
}
