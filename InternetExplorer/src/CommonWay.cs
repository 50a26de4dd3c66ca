/*
 * Persists chosen Windows Forms control property values to an XML file and restores them. The
 * static dictionary DSCtrl holds one StruCtrl record per control and property, keyed by LeafKey
 * plus a 1-based counter. SetStruVal fills DSCtrl, and GetFromXml overlays saved PropValue strings
 * from the file. NuclearConvert copies values between the records and a control tree in either
 * direction, and SaveToXml writes every record back. The records must exist before GetFromXml or
 * NuclearConvert run, because both count through keys 1 to DSCtrl.Count.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.IO;
using System.Xml;
using System.ComponentModel;
using System.Reflection;

namespace InternetExplorer
{
    static class CommonWay
    {
        //Settings 
        public static string XmlFileName = "C:\\InternetExplorer.Xml";  //::XML
        /// <summary>
        /// Set by BeforeRun only when the second argument equals RETRY in any letter case.
        /// </summary>
        public static bool IsRetry = false;               //::Retry ?          
        public static string RootName = "Root";
        /// <summary>
        /// Prefix shared by the dictionary keys and the XML element names, giving Leaf1, Leaf2 and
        /// so on.
        /// </summary>
        public static string LeafKey = "Leaf";

        //Method
        public static void BeforeRun(string[] Arr)
        {
            // The startup-folder default is applied first, so each argument that is present
            // overrides it; with no arguments only the file path changes.
            XmlFileName = Application.StartupPath + "\\InternetExplorer.Xml";
            if (Arr.Length > 0) XmlFileName = Arr[0];           //::XML
            if (Arr.Length > 1)  IsRetry = Arr[1].ToUpper()=="RETRY";
            if (Arr.Length > 2) RootName = Arr[2];  
            if (Arr.Length > 3) LeafKey = Arr[3]; 
        }//BeforeRun
        public static void GetFromXml()
        {
            // A missing file leaves the records as they are.
            if (!File.Exists(XmlFileName)) return;
            XmlDocument XDoc = new XmlDocument();
            XDoc.XmlResolver = null;
            try
            {
                XDoc.Load(XmlFileName);
                XmlNode XRoot = XDoc.SelectSingleNode(RootName); 
                // Leaves are read by number, so only keys already in DSCtrl are filled. The empty
                // catch means a missing root, leaf or attribute stops loading while keeping values
                // already applied, and a null DSCtrl loads nothing.
                for (int iCtrl = 1; iCtrl <= DSCtrl.Count; iCtrl++)       
                {
                    XmlNode XLeaf = XRoot.SelectSingleNode(LeafKey + iCtrl.ToString());
                    SetStruMenVal(XLeaf.Name, StruCtrlMem.PropValue, XLeaf.Attributes["PropValue"].Value);
                }
            }            
            catch
            {
            }
        }//GetFromXml
        public static void SaveToXml()
        {
            XmlDocument XDoc = new XmlDocument();           
            XmlNode XRoot = XDoc.CreateNode(XmlNodeType.Element, RootName,null);
            XDoc.AppendChild(XRoot);      
            // Each record becomes an element named by its key, with one attribute per public field
            // of StruCtrl. A null field makes ToString throw, and the existing file is
            // overwritten.
            foreach (KeyValuePair<string, StruCtrl> SCtrl in DSCtrl)
            {
                XmlNode XLeaf = XDoc.CreateNode(XmlNodeType.Element, SCtrl.Key, null);
                FieldInfo[] FInfo = typeof(StruCtrl).GetFields();
                for (int iFld = 0; iFld < FInfo.Length; iFld++)
                {
                    XmlAttribute XAttr = XDoc.CreateAttribute(FInfo[iFld].Name);
                    XAttr.Value = FInfo[iFld].GetValue(SCtrl.Value).ToString();
                    XLeaf.Attributes.Append(XAttr);
                }
                XRoot.AppendChild(XLeaf);
            }
            XDoc.Save(XmlFileName);
        }//SaveToXml
        public enum ConvertWay
        {
            StruToCtrl = 0,             //::鎖控件，顯示結構檔案的控件值
            CtrlToStru = 1              //::檔案結構，儲存控件目前的值 
        }
        public static Dictionary<string, StruCtrl> DSCtrl;
        /// <summary>
        /// A value type, so code that changes a stored record must copy it out, modify it and write
        /// it back into DSCtrl.
        /// </summary>
        public struct StruCtrl
        {
            public string Description;      //::說明
            public string CtrlName;        //::控件名稱
            public string PropName;        //::控件屬性名稱
            public string PropValue;       //::控件屬性值 
        }//StruCtrl
        public enum StruCtrlMem
        {
            Description = 0,
            CtrlName = 1,
            PropName = 2,
            PropValue = 3
        }//StruCtrlMem 
        public static void NuclearConvert(System.Windows.Forms.Control Ctrl, ConvertWay CvtWay)
        {
            if (Ctrl == null) return;
            // Only the children of Ctrl are examined, not Ctrl itself; the recursive call at the
            // end of the loop body reaches every nested level.
            foreach (System.Windows.Forms.Control oCtrl in Ctrl.Controls)
            {
                for (int DKey = 1; DKey <= DSCtrl.Count; DKey++)  
                {
                    // Keys are looked up directly and outside the try, so a gap in the numbering
                    // throws KeyNotFoundException.
                    StruCtrl SCtrl = DSCtrl[LeafKey + DKey.ToString()];
                    if (oCtrl.Name.Length > 0 && SCtrl.CtrlName.Length > 0 && oCtrl.Name == SCtrl.CtrlName)
                    {
                        try
                        {
                            // For PropName "Text" the loop below does not run and the control
                            // itself is the owner. For "A.B" the owner becomes the value of A and
                            // the descriptor becomes B on A's declared type. An unknown segment
                            // leaves PropD null, and nothing is copied.
                            string[] OProps = SCtrl.PropName.Split('.');
                            PropertyDescriptor PropD = GetCtrlProp(oCtrl.GetType(), OProps[0]);
                            // A dotted name walks into nested objects; PropOwner holds the last one.
                            object PropOwner = oCtrl;
                            for (int jProp = 1; jProp < OProps.Length; jProp++)
                            {
                                if (PropD == null)  break;
                                PropOwner = PropD.GetValue(PropOwner);
                                PropD = GetCtrlProp(PropD.PropertyType, OProps[jProp]);
                            }
                            if (PropD != null)
                            {
                                if (CvtWay == ConvertWay.StruToCtrl)
                                {            
                                    // Convert.ChangeType turns the stored string into the property
                                    // type; a type it cannot convert throws, and the catch skips
                                    // this record.
                                    PropD.SetValue(PropOwner, Convert.ChangeType(SCtrl.PropValue, PropD.PropertyType));
                                }
                                else
                                {     
                                     // A null property value throws here and leaves the record
                                     // unchanged.
                                     SCtrl.PropValue = PropD.GetValue(PropOwner).ToString();
                                   // The write-back is needed because SCtrl is a copy of the
                                   // stored struct.
                                   DSCtrl[LeafKey + DKey.ToString()] = SCtrl;
                                }
                            }
                        }
                        catch
                        {
                        }
                    }//if Name
                }//for DCtrl
                NuclearConvert(oCtrl, CvtWay); 
            }//foreach
        }//NuclearConvert
        public static PropertyDescriptor GetCtrlProp(Type Typ, string PName)
        {
            if (Typ == null) return null;
            PropertyDescriptorCollection PropDC = TypeDescriptor.GetProperties(Typ);
            if (PropDC == null) return null;
            // The lookup ignores case, so PropName need not match the property's casing.
            return PropDC.Find(PName, true);
        }//GetCtrlProp
        public static string SetStruVal(string DKey, string Desc, string CName,string PName, string PValue)
        {
            if (DSCtrl == null)
            { 
                DSCtrl = new Dictionary<string, StruCtrl>();
                DSCtrl.Clear();
            }
            StruCtrl SCtrl = new StruCtrl();
            SCtrl.Description = Desc;
            SCtrl.CtrlName = CName;
            SCtrl.PropName = PName;
            SCtrl.PropValue = PValue;
            // An unknown DKey is not used as the key: the record is added as LeafKey plus Count+1,
            // which keeps the numbering contiguous. With LeafKey "Leaf" and two records, a new
            // record returns "Leaf3".
            if (!DSCtrl.ContainsKey(DKey))    
            {
                string NewKey = LeafKey + (DSCtrl.Count + 1).ToString();
                DSCtrl.Add(NewKey, SCtrl);
                return NewKey;
            }
            else
            {
                DSCtrl[DKey] = SCtrl;
                return DKey;
            }
        }//SetStruVal
        public static void SetStruMenVal(string DKey, StruCtrlMem SMem, string MValue)
        {
            // Unknown keys are ignored, but DSCtrl must already exist.
            if (!DSCtrl.ContainsKey(DKey)) return;
            StruCtrl SCtrl = DSCtrl[DKey];
            switch (SMem)
            {
                case StruCtrlMem.Description:
                    SCtrl.Description = MValue;
                    break;
                case StruCtrlMem.CtrlName:
                    SCtrl.CtrlName = MValue;
                    break;
                case StruCtrlMem.PropName:
                    SCtrl.PropName = MValue;
                    break;
                case StruCtrlMem.PropValue:
                    SCtrl.PropValue = MValue;
                    break;
            }
            DSCtrl[DKey] = SCtrl;
        }//SetStruMenVal
    }//class CommonWay
}//namespace InternetExplorer
