/*
 * PermItem holds two integers, mExperience and mTbd, and offers ways to reset, copy, log and
 * persist them. Logging goes through LogitDetailToString, which builds either a one-line or a
 * multi-line block, and only when the logger accepts the requested level. Persistence goes through
 * XML: ToXML and FromXML serialize with XmlSerializer, and WriteFile and ReadFile wrap them around
 * disk files. ReadFile deserializes into a temporary instance and then copies that instance's
 * fields into this one through Set. Tester runs construction, logging and a write-then-read round
 * trip, using BuildSample for fixed values.
 */
using System;

using System.IO;

using System.Text;
using System.Xml.Serialization;

using NLog;
using WpfGameLib;
using LogDocDepth = WpfGameLib.IdLibrary.LogDocDepth;
namespace ProvisioningLib
{
    /// <summary>
    /// XmlSerializer writes only the public read/write properties, so ExperienceValue and TbdValue
    /// become the XML elements while the private fields are not written directly.
    /// </summary>
    [System.Serializable()]
    public class PermItem
    {
        /// <summary>
        /// Holds the full type name, "ProvisioningLib.PermItem".
        /// </summary>
        public static string CLASS_NAME = typeof(PermItem).ToString();
        private static Logger logger = LogManager.GetCurrentClassLogger();
        // start class specific items

        private int mExperience;
        private int mTbd;

        public int ExperienceValue
        {
            get { return mExperience; }
            set { mExperience = value; }
        }
        public int TbdValue
        {
            get { return mTbd; }
            set { mTbd = value; }
        }
        /// <summary>
        /// XmlSerializer needs this public parameterless constructor to rebuild instances, which
        /// start at (0, 0) before the properties are filled in.
        /// </summary>
        public PermItem()
        {
            Reset();
        }
        public PermItem(int aExperience, int aTbd)
        {
            Set(aExperience, aTbd);
        }
        /// <summary>
        /// Copies field by field through Set, so later changes to either object do not affect the
        /// other; a null aItem throws inside Set.
        /// </summary>
        public PermItem(PermItem aItem)
        {
            Set(aItem);
        }

        public void Reset()
        {
            mExperience = 0;
            mTbd = 0;
        }
        public void Set(int aExperience, int aTbd)
        {
            mExperience = aExperience;
            mTbd = aTbd;
        }
        /// <summary>
        /// A null aFrom throws NullReferenceException; ReadFile depends on this to turn an empty
        /// file into a false result.
        /// </summary>
        public void Set(PermItem aFrom)
        {
            mExperience = aFrom.mExperience;
            mTbd = aFrom.mTbd;
        }

        /// <summary>
        /// Null-safe wrapper around ToString, for callers that may hold no instance.
        /// </summary>
        public static string ToStringP(PermItem aValue)
        {
            if (aValue == null)
            { return "null"; }
            return aValue.ToString();
        }

        public override string ToString()
        {
            return ("mExperience=" + mExperience + ", mTbd=" + mTbd);
        }

        public void Logit(LogLevel aLevel, string aIndent, string aHeader, LogDocDepth aDepth)
        {
            string indentedText = this.LogitDetailToString(aLevel, aIndent, aHeader, aDepth);
            logger.Log(aLevel, indentedText);
        }
        /// <summary>
        /// Returns an empty string when aLevel is below the logger's threshold, so no text is built
        /// for messages that would not be emitted. With oOneLine the result has no trailing
        /// newline, for example indent "  ", header "H" and values (1, 1) give "  H mExperience=1,
        /// mTbd=1". Any other depth gives three newline-terminated lines, and the header line names
        /// the depth.
        /// </summary>
        public string LogitDetailToString(LogLevel aLevel, string aIndent, string aHeader, LogDocDepth aDepth)
        {
            if (!IdLibrary.WithinLoggerLevel(logger, aLevel))
            { return ""; }
            StringBuilder sb = new StringBuilder();
            if (aDepth == LogDocDepth.oOneLine)
            {
                sb.Append(aIndent + aHeader + " " + this.ToString());
                return sb.ToString();
            }
            sb.AppendLine(aIndent + aHeader + " PermItem (" + aDepth + "):");
            sb.AppendLine(aIndent + "    mExperience=" + mExperience + ", mTbd=" + mTbd);
            sb.AppendLine(aIndent + "    End of PermItem");
            return sb.ToString();
        }

        public string ToXML()
        {
            try
            {
                var xmlSer = new XmlSerializer(typeof(PermItem));
                // IdLibrary's Utf8StringWriter is used here in place of a plain StringWriter; any
                // serialization error is logged, then rethrown wrapped with the message "ToXML".
                using (var stringWriter = new IdLibrary.Utf8StringWriter())
                {
                    xmlSer.Serialize(stringWriter, this);
                    return stringWriter.ToString();
                }
            }
            catch (Exception ex)
            {
                logger.Error("ToXML: Exception '" + ex + "'");
                throw new Exception("ToXML", ex);
            }
        }

        /// <summary>
        /// Does not read or change this instance; it returns a new PermItem, or null when xml is
        /// null or empty. Parse errors are logged and rethrown wrapped.
        /// </summary>
        public PermItem FromXML(string xml)
        {
            PermItem temp = null;
            if (xml != null && xml.Length > 0)
            {
                try
                {
                    var xmlSer = new XmlSerializer(typeof(PermItem));
                    using (var stringReader = new StringReader(xml))
                    {
                        temp = (PermItem)xmlSer.Deserialize(stringReader);
                    }
                }
                catch (Exception ex)
                {
                    logger.Error("FromXML: Got exception '" + ex + "'");
                    throw new Exception("FromXML", ex);
                }
            }
            return temp;
        }


        /// <summary>
        /// StreamWriter creates the file or overwrites an existing one. Any exception, from ToXML
        /// or from the file system, is logged at Info and turned into false.
        /// </summary>
        public bool WriteFile(string fileName)
        {
            try
            {
                using StreamWriter sw = new StreamWriter(fileName);
                sw.Write(this.ToXML());
                sw.Close();
            }
            catch (Exception ex)
            {
                logger.Info("WriteFile: Got exception '" + ex + "'");
                return false;
            }
            return true;
        }

        public bool ReadFile(string fileName)
        {
            try
            {
                using StreamReader sr = new StreamReader(fileName);
                string xml = sr.ReadToEnd();
                sr.Close();
                // For an empty file FromXML returns null, so Set throws and the catch below
                // returns false, leaving this instance unchanged.
                PermItem newInfo = FromXML(xml);
                this.Set(newInfo);
            }
            catch (Exception ex)
            {
                logger.Info("ReadFile: Got exception '" + ex + "'");
                return false;
            }
            return true;
        }

        public static bool Tester()
        {
            string fileName = "testPerm.xml";
            logger.Info("");
            logger.Info("Tester:1:");
            PermItem fi1;
            PermItem fi2;
            PermItem fi3;
            try
            {
                fi1 = new PermItem();

                // fi2 is (1, 1); fi3 copies it and then changes only its own experience to 2, so
                // fi2 stays (1, 1).
                fi2 = BuildSample(1);
                // Test copy constructor
                fi3 = new PermItem(fi2);
                fi3.ExperienceValue = 2;
            }
            catch (Exception ex)
            {
                logger.Error("Tester: Constructor test got ex: " + ex);
                return false;
            }
            try
            {
                logger.Info("Tester: ToStringP(fi2)=[" + ToStringP(fi2) + "]");
                logger.Info("");
                fi2.Logit(LogLevel.Info, "", "Tester: Logit without indent:", LogDocDepth.oDecim);
                fi3.Logit(LogLevel.Info, "   ", "Tester: Logit with indent:", LogDocDepth.oOneLine);
            }
            catch (Exception ex)
            {
                logger.Error("Tester: Logit test got ex: " + ex);
                return false;
            }

            // test read/write
            try
            {
                logger.Info("");
                if (!fi2.WriteFile(fileName))
                { logger.Info("Tester: WriteFile(" + fileName + ") failed, returning false"); return false; }
                // fi1 starts at (0, 0) and should read back fi2's (1, 1) from the file just
                // written.
                if (!fi1.ReadFile(fileName))
                { logger.Info("Tester: Read " + fileName + " failed, returning false"); return false; }
                fi1.Logit(LogLevel.Info, "", "Tester: Read " + fileName + ":", LogDocDepth.oDecim);
            }
            catch (Exception ex)
            {
                logger.Error("Tester: Read/Write test got ex: " + ex);
                return false;
            }

            logger.Info("Tester: tests completed successfully");

            return true;
        }

        /// <summary>
        /// Inputs 1, 2 and 3 set both fields to that same number; any other input, such as 0, gives
        /// (-1, -1).
        /// </summary>
        public static PermItem BuildSample(int aValue)
        {
            logger.Info("BuildSample: aValue='" + aValue + "'");
            PermItem sample;
            if (aValue == 1)
            {
                int sampleExperience = 1;
                int sampleTbd = 1;
                 sample = new PermItem(sampleExperience, sampleTbd);
            }
            else if (aValue == 2)
            {
                int sampleExperience = 2;
                int sampleTbd = 2;
                sample = new PermItem(sampleExperience, sampleTbd);
            }
            else if (aValue == 3)
            {
                int sampleExperience = 3;
                int sampleTbd = 3;
                sample = new PermItem(sampleExperience, sampleTbd);
            }
            else
            {
                sample = new PermItem(-1, -1);
            }
            return sample;
        }

        /// <summary>
        /// Sets mExperience to 2 on every call, leaves mTbd unchanged and always returns true.
        /// </summary>
        public bool UpdateSample()
        {
            logger.Info("UpdateSample:1: mExperience = 2");
            mExperience = 2;


            return true;
        }
    }
}
