/*
 * Holds one grid row's per-user, per-server, per-database settings and converts it to and from
 * XML. DataGridData.ToXML builds a fixed element tree of six text fields and three R/G/B groups,
 * and DataGridData.Parse reads such a tree back by element name, so the two must agree on names.
 * DataGridDataHelper wraps a list of these under a DataGridDataList root. Its serialize calls
 * ToXML for each item, while deserialize loads the text into an XmlDocument, selects each
 * DataGridData element and hands its markup to DataGridData.Parse. Parse failures are absorbed,
 * giving null or a partly filled object or list instead of an exception.
 */
using System.Collections.Generic;
using System.Windows.Controls;
using System.Xml.XPath;
using System.Xml.Linq;

namespace MireRex_SSMS_Tools_2012_UI
{
    using System;
    
    
    [Serializable()]
    public class DataGridData
    {
        /// <summary>
        /// Each colour is three bytes in R, G, B order, and the int properties below index into
        /// these arrays, so every colour reads as 0,0,0 until it is set.
        /// </summary>
        private byte[] _colorBackground1 = new byte[3] {0,0,0};
        private byte[] _colorBackground2 = new byte[3] {0,0,0};
        private byte[] _colorText = new byte[3] {0,0,0};

        public string User { get; set; }
        public string Server { get; set; }
        public string Database { get; set; }
        /// <summary>
        /// This class does not derive these strings from the RGB properties below or the reverse;
        /// each is stored and serialized on its own.
        /// </summary>
        public string BackgroundColor1 { get; set; }
        public string BackgroundColor2 { get; set; }
        public string TextColor { get; set; }

        /// <summary>
        /// Setters narrow the int to a byte, so in an unchecked context values outside 0-255 wrap:
        /// 300 becomes 44 and -1 becomes 255, and the getter then returns the wrapped value.
        /// </summary>
        public int ColorBackground1R { get { return this._colorBackground1[0]; } set { this._colorBackground1[0] = (byte)value; } }
        public int ColorBackground1G { get { return this._colorBackground1[1]; } set { this._colorBackground1[1] = (byte)value; } }
        public int ColorBackground1B { get { return this._colorBackground1[2]; } set { this._colorBackground1[2] = (byte)value; } }

        public int ColorBackground2R { get { return this._colorBackground2[0]; } set { this._colorBackground2[0] = (byte)value; } }
        public int ColorBackground2G { get { return this._colorBackground2[1]; } set { this._colorBackground2[1] = (byte)value; } }
        public int ColorBackground2B { get { return this._colorBackground2[2]; } set { this._colorBackground2[2] = (byte)value; } }

        public int ColorTextR { get { return this._colorText[0]; } set { this._colorText[0] = (byte)value; } }
        public int ColorTextG { get { return this._colorText[1]; } set { this._colorText[1] = (byte)value; } }
        public int ColorTextB { get { return this._colorText[2]; } set { this._colorText[2] = (byte)value; } }

        /// <summary>
        /// Returns the markup of ToXML, which is the text form that Parse(string) reads back.
        /// </summary>
        public override string ToString()
        {
            return ToXML().ToString();
        }

        /// <summary>
        /// Children come in a fixed order: the six text fields, then ColorBackground1,
        /// ColorBackground2 and ColorText, each holding R, G and B in decimal. Parse matches by
        /// name, not position, so the order only matters to readers of the text.
        /// </summary>
        public XElement ToXML()
        {
            XElement nodeRoot = new XElement("DataGridData");

            XElement nodeUser = new XElement("User");
            XElement nodeServer = new XElement("Server");
            XElement nodeDatabase = new XElement("Database");
            XElement nodeBackgroundColor1 = new XElement("BackgroundColor1");
            XElement nodeBackgroundColor2 = new XElement("BackgroundColor2");
            XElement nodeTextColor = new XElement("TextColor");

            XElement nodeColorBackground1 = new XElement("ColorBackground1");
            XElement nodeColorBackground1R = new XElement("R");
            XElement nodeColorBackground1G = new XElement("G");
            XElement nodeColorBackground1B = new XElement("B");

            XElement nodeColorBackground2 = new XElement("ColorBackground2");
            XElement nodeColorBackground2R = new XElement("R");
            XElement nodeColorBackground2G = new XElement("G");
            XElement nodeColorBackground2B = new XElement("B");

            XElement nodeColorText = new XElement("ColorText");
            XElement nodeTextR = new XElement("R");
            XElement nodeTextG = new XElement("G");
            XElement nodeTextB = new XElement("B");

            // Channel values are written as decimal text, so a red of 200 becomes <R>200</R>,
            // which Convert.ToInt32 in Parse reads back.
            nodeColorBackground1R.SetValue(ColorBackground1R.ToString());
            nodeColorBackground1G.SetValue(ColorBackground1G.ToString());
            nodeColorBackground1B.SetValue(ColorBackground1B.ToString());
            nodeColorBackground1.Add(nodeColorBackground1R);
            nodeColorBackground1.Add(nodeColorBackground1G);
            nodeColorBackground1.Add(nodeColorBackground1B);

            nodeColorBackground2R.SetValue(ColorBackground2R.ToString());
            nodeColorBackground2G.SetValue(ColorBackground2G.ToString());
            nodeColorBackground2B.SetValue(ColorBackground2B.ToString());
            nodeColorBackground2.Add(nodeColorBackground2R);
            nodeColorBackground2.Add(nodeColorBackground2G);
            nodeColorBackground2.Add(nodeColorBackground2B);

            nodeTextR.SetValue(ColorTextR.ToString());
            nodeTextG.SetValue(ColorTextG.ToString());
            nodeTextB.SetValue(ColorTextB.ToString());
            nodeColorText.Add(nodeTextR);
            nodeColorText.Add(nodeTextG);
            nodeColorText.Add(nodeTextB);

            // A null string is written as an empty element, so after a round trip through Parse
            // the property reads as an empty string instead of null.
            nodeUser.SetValue(this.User ?? "");
            nodeServer.SetValue(this.Server ?? "");
            nodeDatabase.SetValue(this.Database ?? "");
            nodeBackgroundColor1.SetValue(this.BackgroundColor1 ?? "");
            nodeBackgroundColor2.SetValue(this.BackgroundColor2 ?? "");
            nodeTextColor.SetValue(this.TextColor ?? "");

            nodeRoot.Add(nodeUser);
            nodeRoot.Add(nodeServer);
            nodeRoot.Add(nodeDatabase);
            nodeRoot.Add(nodeBackgroundColor1);
            nodeRoot.Add(nodeBackgroundColor2);
            nodeRoot.Add(nodeTextColor);
            nodeRoot.Add(nodeColorBackground1);
            nodeRoot.Add(nodeColorBackground2);
            nodeRoot.Add(nodeColorText);

            return nodeRoot;
        }

        /// <summary>
        /// Returns null when the text is not well-formed XML; otherwise it returns the object built
        /// by Parse(XElement).
        /// </summary>
        public static DataGridData Parse(string xml)
        {
            DataGridData dataByServerByUser = null;
            try
            {
                XElement element = XElement.Parse(xml);
                dataByServerByUser = Parse(element);
            }
            catch (System.Exception)
            {
            }
            return dataByServerByUser;
        }

        /// <summary>
        /// Reads only the direct children of the given element and matches each by local name, so
        /// namespaces are ignored. Unknown names are skipped, and a repeated name overwrites the
        /// earlier value. Missing elements leave the defaults: null strings and zero channels.
        /// </summary>
        public static DataGridData Parse(XElement xml)
        {
            DataGridData dataByServerByUser = null;
            try
            {
                // The object exists before the loop, so if a conversion throws, as with <R>abc</R>
                // or an empty <R/>, the catch below returns it with only the elements read so far
                // filled in and the rest at their defaults.
                dataByServerByUser = new DataGridData();

                foreach (XElement node in xml.Elements())
                {
                    switch (node.Name.LocalName)
                    {
                        case "User":
                            dataByServerByUser.User = node.Value;
                            break;
                        case "Server":
                            dataByServerByUser.Server = node.Value;
                            break;
                        case "Database":
                            dataByServerByUser.Database = node.Value;
                            break;
                        case "BackgroundColor1":
                            dataByServerByUser.BackgroundColor1 = node.Value;
                            break;
                        case "BackgroundColor2":
                            dataByServerByUser.BackgroundColor2 = node.Value;
                            break;
                        case "TextColor":
                            dataByServerByUser.TextColor = node.Value;
                            break;
                        case "ColorBackground1":
                            foreach (XElement nodeColorBackground1 in node.Elements())
                            {
                                switch (nodeColorBackground1.Name.LocalName)
                                {
                                    case "R":
                                        // Convert.ToInt32 accepts values beyond a byte, and the
                                        // setter then wraps them as described at the property.
                                        dataByServerByUser.ColorBackground1R = Convert.ToInt32(nodeColorBackground1.Value);
                                        break;
                                    case "G":
                                        dataByServerByUser.ColorBackground1G = Convert.ToInt32(nodeColorBackground1.Value);
                                        break;
                                    case "B":
                                        dataByServerByUser.ColorBackground1B = Convert.ToInt32(nodeColorBackground1.Value);
                                        break;
                                }
                            }
                            break;
                        case "ColorBackground2":
                            foreach (XElement nodeColorBackground2 in node.Elements())
                            {
                                switch (nodeColorBackground2.Name.LocalName)
                                {
                                    case "R":
                                        dataByServerByUser.ColorBackground2R = Convert.ToInt32(nodeColorBackground2.Value);
                                        break;
                                    case "G":
                                        dataByServerByUser.ColorBackground2G = Convert.ToInt32(nodeColorBackground2.Value);
                                        break;
                                    case "B":
                                        dataByServerByUser.ColorBackground2B = Convert.ToInt32(nodeColorBackground2.Value);
                                        break;
                                }
                            }
                            break;
                        case "ColorText":
                            foreach (XElement nodeColorText in node.Elements())
                            {
                                switch (nodeColorText.Name.LocalName)
                                {
                                    case "R":
                                        dataByServerByUser.ColorTextR = Convert.ToInt32(nodeColorText.Value);
                                        break;
                                    case "G":
                                        dataByServerByUser.ColorTextG = Convert.ToInt32(nodeColorText.Value);
                                        break;
                                    case "B":
                                        dataByServerByUser.ColorTextB = Convert.ToInt32(nodeColorText.Value);
                                        break;
                                }
                            }
                            break;

                    }

                }

            }
            catch (System.Exception)
            {
            }
            return dataByServerByUser;
        }
    }

    /// <summary>
    /// Converts a list of DataGridData to and from a DataGridDataList document. The root name
    /// written by Parse(List) is the one the XPath in Parse(XmlDocument) selects, so changing one
    /// means changing the other.
    /// </summary>
    public class DataGridDataHelper
    {
        public List<DataGridData> deserialize(string dataGridDataList)
        {
            System.Xml.XmlDocument xDoc = new System.Xml.XmlDocument();
            // With the resolver set to null, LoadXml resolves no external resources such as DTDs.
            // LoadXml throws on malformed text, and unlike the Parse methods, this method does not
            // catch it.
            xDoc.XmlResolver = null;
            xDoc.LoadXml(dataGridDataList);

            return this.Parse(xDoc);
        }

        public string serialize(List<DataGridData> dataGridDataList)
        {
            return this.Parse(dataGridDataList).ToString();
        }

        /// <summary>
        /// Adds each item's ToXML tree under the root in list order; an empty list gives an empty
        /// DataGridDataList element.
        /// </summary>
        public XElement Parse(List<DataGridData> dataGridDataList)
        {
            XElement nodeRoot = new XElement("DataGridDataList");

            foreach (DataGridData itemData in dataGridDataList)
            {
                nodeRoot.Add(itemData.ToXML());
            }

            return nodeRoot;
        }

        public List<DataGridData> Parse(System.Xml.XmlDocument dataGridDataList)
        {
            List<DataGridData> listDataGridData = null;
            try 
	        {
                listDataGridData = new List<DataGridData>();

                // The absolute path matches only DataGridData elements directly under a
                // DataGridDataList root, so a document with another root name yields an empty
                // list. Each node's OuterXml is reparsed by DataGridData.Parse(string), so an item
                // whose colour values fail to convert is still added, partly filled.
                foreach (System.Xml.XmlNode node in dataGridDataList.SelectNodes("/DataGridDataList/DataGridData"))
                {
                    listDataGridData.Add(DataGridData.Parse(node.OuterXml));
                }
	        }
	        catch (System.Exception)
	        {
	        }
            return listDataGridData;
        }
    }
}
