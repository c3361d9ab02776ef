/*
 * Holds the fixed far-clip choices for draw distance, built once by the static constructor; a
 * stored option index selects an entry.
 */
using System.Collections.Generic;

namespace IXVITOR.FR
{
    public static class DrawDistances
    {
        private static List<DrawDistance> _drawDistances;


        /// <summary>
        /// Returns the shared list itself; indices 0 to 2 map to far clip planes of 400, 750 and
        /// 2000.
        /// </summary>
        public static List<DrawDistance> Get()
        {
            return _drawDistances;
        }


        static DrawDistances()
        {
            _drawDistances = new List<DrawDistance>
                                                  {
                                                      new DrawDistance{ Description = "Near", FarClipPlane = 400 },
                                                      new DrawDistance{ Description = "Medium", FarClipPlane = 750 },
                                                      new DrawDistance{ Description = "Far", FarClipPlane = 2000 }
                                                  };
        }
    }
}
