using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Windows.Forms;
using System.Xml;

namespace VelraZo.DMPresentation
{
    /// <summary>
    /// One element of a stamp: the index it shows and its place, in character cells.
    /// </summary>
    public class StampElement
    {
        public string Id;
        public int Xposition;
        public int Yposition;
    }

    /// <summary>
    /// A stamp element that shows an index value as text; those with ShowOnDialog are edited in
    /// the stamp dialog.
    /// </summary>
    public class TextFieldElement : StampElement
    {
        public int FieldLength;
        public bool ShowOnDialog;
    }

    /// <summary>
    /// A stamp: its size in character cells and its elements.
    /// </summary>
    public class StampLayout
    {
        public string Id;
        public int Width;
        public int Height;
        public readonly List<StampElement> Elements = new List<StampElement>();
    }

    /// <summary>
    /// Reads the stamp layouts from StampLayouts.xml beside this assembly:
    /// &lt;Stamps&gt;&lt;Stamp Id Width Height&gt;&lt;TextField Id X Y FieldLength ShowOnDialog/&gt;&lt;Element Id X Y/&gt;...
    /// </summary>
    public class StampLayoutManager
    {
        public const string LayoutFileName = "StampLayouts.xml";

        /// <summary>The stamp of that id, or null when there is none.</summary>
        public StampLayout GetStampById(string stampId)
        {
            string file = Path.Combine(Path.GetDirectoryName(typeof(StampLayoutManager).Assembly.Location), LayoutFileName);
            if (string.IsNullOrEmpty(stampId) || !File.Exists(file))
                return null;

            XmlDocument doc = new XmlDocument();
            doc.Load(file);
            foreach (XmlElement stampNode in doc.SelectNodes("/Stamps/Stamp"))
            {
                if (stampNode.GetAttribute("Id") != stampId)
                    continue;
                StampLayout stamp = new StampLayout();
                stamp.Id = stampId;
                stamp.Width = ToInt(stampNode, "Width");
                stamp.Height = ToInt(stampNode, "Height");
                foreach (XmlElement node in stampNode.ChildNodes)
                {
                    StampElement element;
                    if (node.Name == "TextField")
                    {
                        TextFieldElement field = new TextFieldElement();
                        field.FieldLength = ToInt(node, "FieldLength");
                        field.ShowOnDialog = node.GetAttribute("ShowOnDialog") == "true";
                        element = field;
                    }
                    else
                    {
                        element = new StampElement();
                    }
                    element.Id = node.GetAttribute("Id");
                    element.Xposition = ToInt(node, "X");
                    element.Yposition = ToInt(node, "Y");
                    stamp.Elements.Add(element);
                }
                return stamp;
            }
            return null;
        }

        private static int ToInt(XmlElement node, string name)
        {
            string value = node.GetAttribute(name);
            return value.Length == 0 ? 0 : int.Parse(value, CultureInfo.InvariantCulture);
        }
    }

    /// <summary>
    /// The row of the stamp dialog holding one element's label and index control, with its
    /// unscaled position and width for rescaling.
    /// </summary>
    public class StampDialogElement : Panel
    {
        public int XPosition;
        public int YPosition;
        public int ElementWidth;
    }
}
