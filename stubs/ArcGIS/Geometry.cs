// Stand-in for ArcGIS ArcObjects (Geometry), which cannot run here. Shapes are read from WKT text.
using System.Collections.Generic;
using NetTopologySuite.IO;
using Nts = NetTopologySuite.Geometries;

namespace ESRI.ArcGIS.Geometry
{
    public enum esriGeometryType
    {
        esriGeometryNull,
        esriGeometryPoint,
        esriGeometryMultipoint,
        esriGeometryPolyline,
        esriGeometryPolygon,
        esriGeometryPath,
        esriGeometryRing
    }

    public interface ISpatialReference
    {
        string Name { get; }
        int FactoryCode { get; }
    }

    public class SpatialReference : ISpatialReference
    {
        public string Name { get; set; }
        public int FactoryCode { get; set; }
    }

    public interface IGeometry
    {
        esriGeometryType GeometryType { get; }
        bool IsEmpty { get; }
    }

    public interface IPoint : IGeometry
    {
        double X { get; }
        double Y { get; }
    }

    public interface IPointCollection
    {
        int PointCount { get; }
        IPoint get_Point(int i);
    }

    public interface IGeometryCollection
    {
        int GeometryCount { get; }
        IGeometry get_Geometry(int i);
    }

    public interface IRing : IGeometry
    {
        bool IsExterior { get; }
    }

    /// <summary>
    /// One shape of any type: a point has X and Y, a multipoint, path or ring has points, and a
    /// polyline or polygon has paths or rings as parts.
    /// </summary>
    public class Shape : IPoint, IPointCollection, IGeometryCollection, IRing
    {
        private readonly List<IPoint> points = new List<IPoint>();
        private readonly List<IGeometry> parts = new List<IGeometry>();

        public esriGeometryType GeometryType { get; private set; }
        public bool IsEmpty { get; private set; }
        public double X { get; private set; }
        public double Y { get; private set; }
        public bool IsExterior { get; private set; }
        public int PointCount { get { return points.Count; } }
        public int GeometryCount { get { return parts.Count; } }

        public IPoint get_Point(int i)
        {
            return points[i];
        }

        public IGeometry get_Geometry(int i)
        {
            return parts[i];
        }

        public static IGeometry FromWkt(string wkt)
        {
            return From(new WKTReader().Read(wkt));
        }

        private static Shape From(Nts.Geometry g)
        {
            Shape s = new Shape();
            s.IsEmpty = g.IsEmpty;
            if (g is Nts.Point)
            {
                s.GeometryType = esriGeometryType.esriGeometryPoint;
                if (!g.IsEmpty)
                {
                    s.X = g.Coordinate.X;
                    s.Y = g.Coordinate.Y;
                }
            }
            else if (g is Nts.MultiPoint)
            {
                s.GeometryType = esriGeometryType.esriGeometryMultipoint;
                s.AddPoints(g.Coordinates);
            }
            else if (g is Nts.LineString || g is Nts.MultiLineString)
            {
                s.GeometryType = esriGeometryType.esriGeometryPolyline;
                for (int i = 0; i < g.NumGeometries; i++)
                {
                    s.parts.Add(Part(esriGeometryType.esriGeometryPath, g.GetGeometryN(i).Coordinates, false));
                }
            }
            else
            {
                s.GeometryType = esriGeometryType.esriGeometryPolygon;
                for (int i = 0; i < g.NumGeometries; i++)
                {
                    Nts.Polygon p = (Nts.Polygon)g.GetGeometryN(i);
                    // Each polygon's shell is marked exterior and its holes interior by their
                    // place in the WKT, not by winding. ArcObjects decides exterior from ring
                    // orientation, where exterior rings run clockwise, so a ring here keeps the
                    // stub's flag whatever its winding.
                    s.parts.Add(Part(esriGeometryType.esriGeometryRing, p.ExteriorRing.Coordinates, true));
                    foreach (Nts.LineString hole in p.InteriorRings)
                    {
                        s.parts.Add(Part(esriGeometryType.esriGeometryRing, hole.Coordinates, false));
                    }
                }
            }
            return s;
        }

        private static Shape Part(esriGeometryType type, Nts.Coordinate[] coordinates, bool exterior)
        {
            Shape s = new Shape();
            s.GeometryType = type;
            s.IsExterior = exterior;
            s.AddPoints(coordinates);
            return s;
        }

        private void AddPoints(Nts.Coordinate[] coordinates)
        {
            foreach (Nts.Coordinate c in coordinates)
            {
                points.Add(new Shape { GeometryType = esriGeometryType.esriGeometryPoint, X = c.X, Y = c.Y });
            }
        }
    }
}
