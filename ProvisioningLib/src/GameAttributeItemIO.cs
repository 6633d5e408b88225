/*
 * Logging and XML persistence half of GameAttributeItem. Logit hands the text from
 * LogitDetailToString to the shared logger. ToXML and FromXML convert with XmlSerializer and
 * rethrow any failure wrapped in a new Exception. WriteFile and ReadFile wrap those conversions in
 * file I/O and turn any exception into a false return. ReadFile deserializes into a temporary
 * object and then copies it in with Set, so the caller's reference stays valid.
 */
using System;
using System.Text;
using System.IO;
using System.Xml.Serialization;

using NLog;

using static WpfGameLib.IdLibrary;

namespace ProvisioningLib
{
    public partial class GameAttributeItem
    {

        #region PublicMethods

        public void Logit(LogLevel aLevel, String aIndent, String aHeader, LogDocDepth aDepth)
        {
            string returnString = LogitDetailToString(aLevel, aIndent, aHeader, aDepth);
            logger.Log(aLevel, returnString);
        }

        public string LogitDetailToString(LogLevel aLevel, String aIndent, String aHeader, LogDocDepth aDepth)
        {
			// Returns early when the level is filtered out, so no string is built for messages
			// that would be dropped.
			if (!WithinLoggerLevel(logger, aLevel))
			{
				return "";
			}
			StringBuilder returnString = new StringBuilder();
			// Only LOGDOC_ONENESTED gives the single line; every other depth value, ONELINE
			// included, gives the four-line block ending "End of GameAttributeItem".
			if (aDepth == LogDocDepth.LOGDOC_ONENESTED)
			{
				returnString.Append(aIndent + aHeader + " " + ToString());
				return returnString.ToString();
			}
			// For aIndent "" and aHeader "H", the first line reads "H GameAttributeItem
			// (ONELINE):" and the field lines below it are indented four more spaces.
			returnString.AppendLine(aIndent + aHeader + " GameAttributeItem (" + aDepth + "):");
			returnString.AppendLine(aIndent + "    mId=" + mId + ", mShortName='" + mShortName +"', mDescription='" + mDescription +"'");
			returnString.AppendLine(aIndent + "    mIsAdvantage=" + mIsAdvantage + ", mIsChosen=" + mIsChosen);
			returnString.AppendLine(aIndent + "    End of GameAttributeItem");
			return returnString.ToString();
        }

        public string ToXML()
		{
			try
			{
				// A serializer failure is logged and rethrown wrapped with the message "ToXML",
				// and WriteFile catches it there.
				System.Xml.Serialization.XmlSerializer xmlser = new System.Xml.Serialization.XmlSerializer(typeof(GameAttributeItem));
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
        /// Does not change this instance; it returns a new object. A null or empty string returns
        /// null instead of throwing, and a malformed one throws a wrapped "FromXML" exception.
        /// </summary>
        public GameAttributeItem FromXML(string xml)
		{
			GameAttributeItem returnValue = null;
			if (xml != null && xml.Length > 0)
			{
				try
				{
					System.Xml.Serialization.XmlSerializer xmlser = new System.Xml.Serialization.XmlSerializer(typeof(GameAttributeItem));
					returnValue = (GameAttributeItem)xmlser.Deserialize(new StringReader(xml));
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
			// StreamWriter creates the file or overwrites an existing one; failures to open it, to
			// serialize or to write are all logged at Info level and reported as false.
			try
			{
				using StreamWriter sw = new System.IO.StreamWriter(fileName);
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
			// Set runs only after FromXML succeeds, so a read or parse failure leaves this item's
			// fields unchanged. An empty file makes FromXML return null, Set then throws on it,
			// and the method returns false.
			try
			{
				using System.IO.StreamReader sr = new System.IO.StreamReader(fileName);
				string inStrg = sr.ReadToEnd();
				sr.Close();
				// Although this is probably heresy, I am going through an intermediate object to do a read
				// since I don't know how to clear the current instance
                GameAttributeItem fi = FromXML(inStrg);
				Set(fi);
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
