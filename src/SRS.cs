/*
 * Holds a deck of question items and reads and writes it either as delimited Unicode text or as
 * XML through XmlSerializer. OpenExisting opens the file, checks its first 12 bytes to pick a
 * reader, and keeps the stream in the object. A later parameterless Save can then rewrite the same
 * file in the same format. Save truncates the stream and dispatches on FileType, and
 * CloseFileStream releases the stream once saving is done.
 */
using System;
using System.Xml.Serialization;
using System.IO;
using System.Text;
using System.Collections.Generic;
using System.Globalization;

namespace QuestionAdder {
    /// <summary>
    /// One deck item: the three texts serialize as child elements of the item, while the three
    /// numbers become attributes on it.
    /// </summary>
    [XmlType(Namespace="srssystem")]
    public class DataField {
        #region Properties
        [XmlElement("question")]
        public string Question { set; get; }
        [XmlElement("answer")]
        public string Answer { set; get; }
        [XmlElement("notes")]
        public string Notes { set; get;}
        [XmlAttribute("interval", DataType="int")]
        public int interval {set; get;}
        [XmlAttribute("lastchecked", DataType="int")]
        public int lastChecked {set; get;}
        [XmlAttribute("eFactor", DataType="float")]
        public float eFactor {set; get;}
        #endregion
    }
    /// <summary>
    /// Only the public members deck and currentRepetitionID are serialized, so fType and fStream
    /// are never written to XML.
    /// </summary>
    [XmlRoot("srsquestions",Namespace = "srssystem",IsNullable=false)]
    [XmlType(Namespace = "srssystem")]
    public class SRSQuestionsClass {

        #region Properties
        /// <summary>
        /// Format used by the parameterless Save; it is set by the constructor, by _ReadXML and by
        /// each Save call.
        /// </summary>
        private FileType fType;
        /// <summary>
        /// Stream shared by OpenExisting, the readers and Save, and owned by this object until
        /// CloseFileStream.
        /// </summary>
        private FileStream fStream;
        
        [XmlElement("item")]
        public List<DataField> deck;
        [XmlAttribute("repetitionID")]
        public int currentRepetitionID;

        //returns currently open fs.
        public FileStream GetFileStream() {
            return fStream;
        }

        /// <summary>
        /// The null check lets this be called repeatedly without error.
        /// </summary>
        public void CloseFileStream() {
            if (fStream != null) {
                fStream.Close();
            }
            fStream = null;
        }

        #endregion

        #region XML Constructors
        /// <summary>
        /// XmlSerializer needs this public parameterless constructor, and Deserialize also uses it,
        /// so a freshly deserialized object starts with fType set to SRS.
        /// </summary>
        public SRSQuestionsClass() {
            fStream = null;
            deck = new List<DataField>();
            currentRepetitionID = 0;
            fType = FileType.SRS;
        }
        #endregion

        #region Reading and Writing Methods

        /// <summary>
        /// After a header line and a line holding the repetition ID, entries are separated by one
        /// control character and fields by another. The six fields come in the order question,
        /// answer, notes, interval, lastChecked, eFactor.
        /// </summary>
        private void _ReadSRS() {
            try {
                TextReader r = new StreamReader(fStream, System.Text.Encoding.Unicode);
                //Ignore first line ~ reads SRS.
                String l = r.ReadLine();
                l = r.ReadLine();
                currentRepetitionID = Convert.ToInt32(l);

                String result = r.ReadToEnd();
                char[] delim = { (char)(0x1d) };
                // RemoveEmptyEntries drops the empty piece after the delimiter that _SaveSRS
                // writes after every entry, including the last.
                String[] entries = result.Split(delim,StringSplitOptions.RemoveEmptyEntries);
                String[] dFields = null;
                foreach (String s in entries) {
                    dFields = s.Split((char)(0x1E));
                    DataField newField = new DataField();
                    newField.Question = dFields[0];
                    newField.Answer = dFields[1];
                    newField.Notes = dFields[2];
                    newField.interval = Convert.ToInt32(dFields[3]);
                    newField.lastChecked = Convert.ToInt32(dFields[4]);
                    // The German number format uses a comma as the decimal separator, matching
                    // _SaveSRS, so "2,5" reads as 2.5 whatever the machine culture is.
                    newField.eFactor = Convert.ToSingle(dFields[5], CultureInfo.GetCultureInfo("de-DE").NumberFormat);
                    this.deck.Add(newField);
                }
            }
            catch (System.IO.FileNotFoundException ex) {
                throw ex;
            }
        }

        private void _SaveSRS() {
            try {
                TextWriter tr = new StreamWriter(fStream, Encoding.Unicode);
                tr.NewLine = "\r\n";
                tr.WriteLine("SRS");
                tr.WriteLine(this.currentRepetitionID.ToString());
                foreach (DataField d in this.deck) {
                    tr.Write(d.Question + (char)(0x1e) + d.Answer + (char)(0x1e) + d.Notes + (char)(0x1e) + d.interval.ToString() + (char)(0x1e) + d.lastChecked.ToString() + (char)(0x1e) + d.eFactor.ToString(CultureInfo.GetCultureInfo("de-DE").NumberFormat) + (char)(0x1d));
                }
                // The writer is flushed rather than disposed, because disposing it would also
                // close fStream, which Save() reuses.
                tr.Flush();
            }
            catch (Exception ex) {
                throw ex;
            }
        }

        private static SRSQuestionsClass _ReadXML(FileStream fStream) {

            try {
                TextReader tr = new StreamReader(fStream);
                XmlSerializer serializer = new XmlSerializer(typeof(SRSQuestionsClass));
                SRSQuestionsClass newSet = (SRSQuestionsClass)serializer.Deserialize(tr);
                // Deserialize went through the constructor that sets SRS, so the format is
                // corrected here.
                newSet.fType = FileType.XML;
                return newSet;
            }
            catch (Exception ex) {

                throw ex;
            }
        }

        private void _SaveXML(FileStream fStream) {
            try {
                TextWriter tr = new StreamWriter(fStream, Encoding.Unicode);
                XmlSerializer serializer = new XmlSerializer(typeof(SRSQuestionsClass));
                serializer.Serialize(tr, this);
            }
            catch (Exception ex) {
                throw ex;
            }
        }

        public void Save(FileType type, FileStream f) {
            this.fType = type;
            this.fStream = f;
            // Truncating first keeps leftover bytes from longer earlier content from trailing
            // after the new data.
            this.fStream.SetLength(0);
            this.fStream.Position = 0;
            if (type == FileType.SRS) {
                _SaveSRS();
            }
            else if (type == FileType.XML) {
                _SaveXML(f);
            }
        }

        public void Save() {
            Save(fType, fStream);
        }

        /// <summary>
        /// Returns false as soon as the lengths differ or any byte pair differs.
        /// </summary>
        public static bool CompareArray(byte[] b1, byte[] b2) {
            if (b1.Length != b2.Length) {
                return false;
            }
            for (int i = 0; i < b1.Length; i++) {
                if (b1[i] != b2[i]) {
                    return false;
                }
            }
            return true;
        }

        public static SRSQuestionsClass OpenExisting(string fName) {
            SRSQuestionsClass s = null;
            try {
                FileStream fs = new FileStream(fName, FileMode.Open);
                byte[] buffer = new byte[12];
                byte[] SRShd = new byte[] { 0xff, 0xfe, 0x53, 0x00, 0x52, 0x00, 0x53, 0x00, 0x0d, 0x00, 0x0a, 0x00 };
                byte[] XMLhd = new byte[] { 0xff, 0xfe, 0x3c, 0x00, 0x3f, 0x00, 0x78, 0x00, 0x6d, 0x00, 0x6c, 0x00 };
                // The stream is rewound after reading the header, so each reader starts at the
                // beginning of the file.
                fs.Read(buffer, 0, buffer.Length);
                fs.Position = 0;
                if (CompareArray(buffer, SRShd)) {
                    //SRS File.
                    s = new SRSQuestionsClass();
                    s.fStream = fs;
                    s._ReadSRS();
                }
                else if (CompareArray(buffer, XMLhd)) {
                    s = _ReadXML(fs);
                    s.fStream = fs;
                    return s;
                }
                // When the header matches neither format, s is still null and null is returned.
                return s;
            }
            catch (Exception ex) {
                throw ex;
            }
        }

        //This function should never need to be called, since I'm considering an SRS file to always exist, even if not seen.
        public static SRSQuestionsClass CreateNew() {
            return new SRSQuestionsClass();
        }

        #endregion

        #region Utilities
        private void buildRevisionQueue() {

        }
        #endregion

    }
}
