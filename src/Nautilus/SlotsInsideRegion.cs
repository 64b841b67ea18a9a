/*
 * Declares a plain class whose constructor takes a list of curves.
 */
using Rhino;
using Rhino.Geometry;
using System.Collections.Generic;

namespace Nautilus
{
    public class SlotsInsideRegion
    {
        public SlotsInsideRegion(List <Curve> cures)
        {
           
        }
    }
   
}
