/*
 * Logging and XML persistence half of GameAttributeList. LogitDetailToString writes a header and
 * then asks each item for its own text, mapping the list's depth to a depth for the item. ToXML,
 * FromXML, WriteFile and ReadFile handle failures the same way as their GameAttributeItem
 * counterparts. The serialized XML holds the current index and every item.
 */
using System;
using System.Text;
using System.IO;

using NLog;

using static WpfGameLib.IdLibrary;

namespace ProvisioningLib
{
    public partial class GameAttributeList
    {
        #region PublicMethods

        /// <summary>
        /// Log the list.
        /// Set aDepth to 0 for all items in the list to be done at the default level.
        /// </summary>
        public void Logit(LogLevel aLevel, String aIndent, String aHeader, LogDocDepth aDepth)
        {
			string returnString = LogitDetailToString(aLevel, aIndent, aHeader, aDepth);
			logger.Log(aLevel, returnString);
        }

        /// <summary>
        /// Build the log text for the list.
        /// Set aDepth to 0 for all items in the list to be done at the default level.
        /// </summary>
        public string LogitDetailToString(LogLevel aLevel, String aIndent, String aHeader, LogDocDepth aDepth)
        {
            // Same early return as the item version, checked against this class's logger.
            if (!WithinLoggerLevel(logger, aLevel))
            {
                return "";
            }
            StringBuilder returnString = new StringBuilder();
            // This depth gives only the header with CurIdx and count; the items are not visited.
            if (aDepth == LogDocDepth.LOGDOC_ONENESTED)
            {
                returnString.Append(aIndent + aHeader + " GameAttributeList. CurIdx=" + mCurIdx + ", item count="
                                                + mTheList.Count + ":");
                return returnString.ToString();
            }
            returnString.AppendLine();
            returnString.AppendLine(aIndent + aHeader + " GameAttributeList. CurIdx=" + mCurIdx + ", item count="
                                + mTheList.Count + " (" + aDepth + "):");
            int ii;
			for (ii = 0; ii < mTheList.Count; ii++)
            {
                string outString;
                // ONELINE passes ONELINE to the items and LOGDOC passes LOGDOC_NESTED, and both
                // make each item print its multi-line block. LOGDOC_NESTED passes
                // LOGDOC_ONENESTED, so each item prints one line. Any other depth writes "unknown"
                // for each item.
                switch (aDepth)
                {
                    case LogDocDepth.ONELINE:
                    {
                        // Items are indented four spaces deeper and labelled by position, so the
                        // first item's header is "[0]:".
                        outString = mTheList[ii].LogitDetailToString(aLevel, aIndent + "    ", "[" + ii + "]:", aDepth);
                        break;
                    }
                    case LogDocDepth.LOGDOC:
                    {
                        outString = mTheList[ii].LogitDetailToString(aLevel, aIndent + "    ", "[" + ii + "]:", LogDocDepth.LOGDOC_NESTED);
                        break;
                    }
                    case LogDocDepth.LOGDOC_NESTED:
                    {
                        outString = mTheList[ii].LogitDetailToString(aLevel, aIndent + "    ", "[" + ii + "]:", LogDocDepth.LOGDOC_ONENESTED);
                        break;
                    }
                    default:
                    {
                        outString = "unknown";
                        break;
                    }
                }
                returnString.AppendLine(outString);
            }
			// The closing line has no trailing newline, unlike the lines above it, because Logit
			// passes the whole string as one log message.
			returnString.Append(aIndent + "    End of GameAttributeList");
            return returnString.ToString();
        }

        public string ToXML()
		{
			try
			{
				System.Xml.Serialization.XmlSerializer xmlser = new System.Xml.Serialization.XmlSerializer(typeof(GameAttributeList));
				using (System.IO.StringWriter writer = new Utf8StringWriter())
				{
					xmlser.Serialize(writer, this);
					return writer.ToString();
				}
			}
			catch (Exception ex)
			{
				logger.Error("ToXML: Exception '" + ex + "'");
				throw new Exception("ToXML", ex);
			}
		}
		/// <summary>
		/// A null or empty string returns null instead of throwing; ReadFile then fails inside Set
		/// and returns false.
		/// </summary>
		public GameAttributeList FromXML(string xml)
		{
            GameAttributeList returnValue = null;
			if (xml != null && xml.Length > 0)
			{
				try
				{
					System.Xml.Serialization.XmlSerializer xmlser = new System.Xml.Serialization.XmlSerializer(typeof(GameAttributeList));
					returnValue = (GameAttributeList)xmlser.Deserialize(new StringReader(xml));
				}
				catch (Exception ex)
				{
					logger.Error("FromXML: Got exception '" + ex + "'");
					throw new Exception("FromXML", ex);
				}
			}
			return returnValue;
		}

		//*********************************************************
		// WriteFile
		//*********************************************************

		public bool WriteFile(String fileName)
		{
			try
			{
				using StreamWriter sw = new System.IO.StreamWriter(fileName);
				// Serializes the whole list, current index included, and overwrites any existing
				// file; any failure is logged and returned as false.
				sw.Write(ToXML());
				sw.Close();
			}
			catch (Exception ex)
			{
				logger.Info("WriteFile: Got exception '" + ex + "'");
				return false;
			}
			return true;
		}

		//*********************************************************
		// ReadFile
		//*********************************************************

		public bool ReadFile(String fileName)
		{
			try
			{
				using System.IO.StreamReader sr = new System.IO.StreamReader(fileName);
				// The parsed list goes through Set, which copies every item from the temporary
				// list. A failure before that point leaves the current items and index unchanged.
				string inStrg = sr.ReadToEnd();
				sr.Close();
				// Although this is probably heresy, I am going through an intermediate object to do a read
				// since I don't know how to clear the current instance
                GameAttributeList fil = FromXML(inStrg);
				Set(fil);
			}
			catch (Exception ex)
			{
				logger.Info("ReadFile: Got exception '" + ex + "'");
				return false;
			}
			return true;
		}
        #endregion // PublicMethods
    }
}
