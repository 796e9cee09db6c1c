/*
 * Turns a feature's shape into GML 3.2 markup on an XmlTextWriter: addGeomElement opens the
 * caller's element, writes the geometry inside it and closes it again. It picks the markup from
 * the geometry type. It hands each single point to writeGmlPoint, and each path or ring to
 * writeGmlPosList. Both helpers print X and Y only, in invariant culture. Points, multipoints,
 * polylines and polygons are handled; any other geometry type leaves the element empty.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Xml;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;

namespace HEM2XML
{
    partial class BuildXmlFile
    {
        /// <summary>
        /// Writes the feature's shape as GML 3.2 inside elementName, with the "gml:" prefix that
        /// the header binds. A null or empty shape is written as a nil element.
        /// </summary>
        private void addGeomElement(ref XmlTextWriter tw, string elementName, IFeature feature, IFeatureLayer fl)
        {
            IGeometry shape = feature.Shape;
            tw.WriteStartElement(elementName);
            // The nil branch closes elementName itself and returns early, so the final
            // WriteEndElement is skipped and the element is closed exactly once.
            if (shape == null || shape.IsEmpty)
            {
                // WRITE NIL ELEMENT
                tw.WriteAttributeString("xsi:nil", "true");
                tw.WriteEndElement();
                return;
            }

            switch (shape.GeometryType)
            {
                case esriGeometryType.esriGeometryPoint:
                    writeGmlPoint(tw, (IPoint)shape);
                    break;
                case esriGeometryType.esriGeometryMultipoint:
                    IPointCollection points = (IPointCollection)shape;
                    tw.WriteStartElement("gml:MultiPoint");
                    for (int i = 0; i < points.PointCount; i++)
                    {
                        tw.WriteStartElement("gml:pointMember");
                        writeGmlPoint(tw, points.get_Point(i));
                        tw.WriteEndElement();
                    }
                    tw.WriteEndElement();
                    break;
                case esriGeometryType.esriGeometryPolyline:
                    IGeometryCollection paths = (IGeometryCollection)shape;
                    // A polyline with one path is written as a bare gml:LineString. With two or
                    // more paths, each LineString sits in a gml:curveMember under one
                    // gml:MultiCurve, and the same count test closes those wrappers in matching
                    // places.
                    if (paths.GeometryCount > 1)
                        tw.WriteStartElement("gml:MultiCurve");
                    for (int i = 0; i < paths.GeometryCount; i++)
                    {
                        if (paths.GeometryCount > 1)
                            tw.WriteStartElement("gml:curveMember");
                        tw.WriteStartElement("gml:LineString");
                        writeGmlPosList(tw, (IPointCollection)paths.get_Geometry(i));
                        tw.WriteEndElement();
                        if (paths.GeometryCount > 1)
                            tw.WriteEndElement();
                    }
                    if (paths.GeometryCount > 1)
                        tw.WriteEndElement();
                    break;
                case esriGeometryType.esriGeometryPolygon:
                    // Each exterior ring starts a polygon; the interior rings after it are its holes.
                    IGeometryCollection rings = (IGeometryCollection)shape;
                    List<List<IRing>> polygons = new List<List<IRing>>();
                    for (int i = 0; i < rings.GeometryCount; i++)
                    {
                        IRing ring = (IRing)rings.get_Geometry(i);
                        // The Count check gives a leading ring that is not exterior a group of its
                        // own, so the index below never becomes -1. For rings E1, I1, E2 this
                        // builds [[E1, I1], [E2]], which is written as a MultiSurface of two
                        // Polygons, the first with one hole.
                        if (ring.IsExterior || polygons.Count == 0)
                            polygons.Add(new List<IRing>());
                        polygons[polygons.Count - 1].Add(ring);
                    }
                    if (polygons.Count > 1)
                        tw.WriteStartElement("gml:MultiSurface");
                    foreach (List<IRing> polygon in polygons)
                    {
                        if (polygons.Count > 1)
                            tw.WriteStartElement("gml:surfaceMember");
                        tw.WriteStartElement("gml:Polygon");
                        foreach (IRing ring in polygon)
                        {
                            // The element name follows each ring's own IsExterior flag, not the
                            // ring's position in its group.
                            tw.WriteStartElement(ring.IsExterior ? "gml:exterior" : "gml:interior");
                            tw.WriteStartElement("gml:LinearRing");
                            writeGmlPosList(tw, (IPointCollection)ring);
                            tw.WriteEndElement();
                            tw.WriteEndElement();
                        }
                        tw.WriteEndElement();
                        if (polygons.Count > 1)
                            tw.WriteEndElement();
                    }
                    if (polygons.Count > 1)
                        tw.WriteEndElement();
                    break;
            }
            // Closes elementName after any geometry type, including one the switch does not
            // handle.
            tw.WriteEndElement();
        }

        private void writeGmlPoint(XmlTextWriter tw, IPoint point)
        {
            tw.WriteStartElement("gml:Point");
            // InvariantCulture keeps the decimal separator a period under any locale, so X 3.5 and
            // Y 7 give "3.5 7" rather than "3,5 7"; any Z value is dropped.
            tw.WriteElementString("gml:pos", point.X.ToString(CultureInfo.InvariantCulture) + " " + point.Y.ToString(CultureInfo.InvariantCulture));
            tw.WriteEndElement();
        }

        private void writeGmlPosList(XmlTextWriter tw, IPointCollection points)
        {
            List<string> coordinates = new List<string>();
            for (int i = 0; i < points.PointCount; i++)
            {
                coordinates.Add(points.get_Point(i).X.ToString(CultureInfo.InvariantCulture) + " " + points.get_Point(i).Y.ToString(CultureInfo.InvariantCulture));
            }
            // The coordinate pairs are joined into one flat list, so points (1,2) and (3,4) give
            // "1 2 3 4".
            tw.WriteElementString("gml:posList", string.Join(" ", coordinates));
        }
    }
}
