/*
 * Models a group of game attributes with an id, an area string, a chosen flag, and two flags that
 * say whether the group may offer advantages or disadvantages. AddAttributesOfType copies the
 * group's attributes of one kind into a caller's list, but only while the group is not chosen and
 * only for a kind its flags allow. ClearChoices returns the group and every attribute to unchosen.
 * Both Set overloads store a new GameAttributeList built from the given one rather than the
 * caller's list object. Logging, XML round trips and file read/write follow the same pattern as
 * EventList.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml.Serialization;

using NLog;
using WpfGameLib;

using static CommonLib.LogExceptionError;
using static WpfGameLib.IdLibrary;
using static WpfGameLib.ImageLibrary;

namespace ProvisioningLib
{
    /// <summary>
    /// XmlSerializer writes the six public read/write properties, including the nested attribute
    /// list, and builds instances through the parameterless constructor.
    /// </summary>
    [Serializable]
    public class GameAttributeComplexItem
    {
        public static string CLASS_NAME = typeof(GameAttributeComplexItem).ToString();
        private static Logger logger = LogManager.GetCurrentClassLogger();
        

        // Values

        private int mId;
        /// <summary>
        /// Free-text label. Reset sets it to "unused", the same value BuildSample uses for its
        /// fallback group.
        /// </summary>
        private string mArea;
        /// <summary>
        /// The attributes this group offers. Each carries its own IsAdvantageValue and
        /// IsChosenValue, which AddAttributesOfType reads and ClearChoices clears.
        /// </summary>
        private GameAttributeList mAttributes;
        /// <summary>
        /// While true, AddAttributesOfType offers nothing from this group.
        /// </summary>
        private bool mIsChosen;
        /// <summary>
        /// Gates AddAttributesOfType: advantage attributes are offered only when this is true, and
        /// disadvantage ones only when mHasDisadvantage is true.
        /// </summary>
        private bool mHasAdvantage;
        private bool mHasDisadvantage;

        public int IdValue
        {
            get
            {
                return mId;
            }
            set
            {
                mId = value;
            }
        }

        public string AreaValue
        {
            get
            {
                return mArea;
            }
            set
            {
                mArea = value;
            }
        }

        /// <summary>
        /// Unlike both Set overloads, this setter stores the given list reference directly, so the
        /// caller and this group then share one list.
        /// </summary>
        public GameAttributeList AttributesValue
        {
            get
            {
                return mAttributes;
            }
            set
            {
                mAttributes = value;
            }
        }

        public bool IsChosenValue
        {
            get
            {
                return mIsChosen;
            }
            set
            {
                mIsChosen = value;
            }
        }

        public bool HasAdvantageValue
        {
            get
            {
                return mHasAdvantage;
            }
            set
            {
                mHasAdvantage = value;
            }
        }

        public bool HasDisadvantageValue
        {
            get
            {
                return mHasDisadvantage;
            }
            set
            {
                mHasDisadvantage = value;
            }
        }

        // Constructors

        public GameAttributeComplexItem()
        {
            Reset();
        }

        public GameAttributeComplexItem(int aId,
                                        string aArea,
                                        GameAttributeList aAttributes,
                                        bool aIsChosen,
                                        bool aHasAdvantage, bool aHasDisadvantage)
        {
            Set(aId, aArea, aAttributes, aIsChosen, aHasAdvantage, aHasDisadvantage);
        }

        public GameAttributeComplexItem(GameAttributeComplexItem aItem)
        {
            Set(aItem);
        }


        // Public Functions

        public void Reset()
        {
            // An id of -1 and the area "unused" mark a blank group; the parameterless constructor
            // and XmlSerializer start from here.
            mId = -1;
            mArea = "unused";
            mAttributes = new GameAttributeList();
            mIsChosen = false;

            mHasAdvantage = false;
            mHasDisadvantage = false;
        }

        public void Set(int aId, string aArea, GameAttributeList aAttributes,
                        bool aIsChosen, bool aHasAdvantage, bool aHasDisadvantage)
        {
            mId = aId;
            mArea = aArea;
            // Stores a new GameAttributeList object built from aAttributes, not the caller's list
            // object.
            mAttributes = new GameAttributeList(aAttributes);
            mIsChosen = aIsChosen;

            mHasAdvantage = aHasAdvantage;
            mHasDisadvantage = aHasDisadvantage;
        }

        public void Set(GameAttributeComplexItem aFrom)
        {
            // Reading aFrom's fields directly means a null aFrom throws before anything changes;
            // ReadFile catches that when the file holds no XML.
            mId = aFrom.mId;
            mArea = aFrom.mArea;
            mAttributes = new GameAttributeList(aFrom.mAttributes);
            mIsChosen = aFrom.mIsChosen;

            mHasAdvantage = aFrom.mHasAdvantage;
            mHasDisadvantage = aFrom.mHasDisadvantage;
        }


        // Data Access

        public static string ToStringP(GameAttributeComplexItem aValue)
        {
            if (aValue == null) return ("null");
            return aValue.ToString();
        }

        public override string ToString()
        {
            // Unlike LogitDetailToString, this tolerates a null attribute list and shows only its
            // count.
            return ("mId="+mId.ToString()
                    +", mArea='"+mArea
                    +"', mAttributes= "+(mAttributes==null?"null":"(Cnt="+mAttributes.GetCount().ToString()+")")
                    +", mIsChosen=" + mIsChosen.ToString() 

                    +", mHasAdvantage=" + mHasAdvantage.ToString()
                    +", mHasDisadvantage=" + mHasDisadvantage.ToString()
                  );
        }

        public void Logit(LogLevel aLevel,
                          string aIndent, string aHeader,
                          LogDocDepth aDepth)
        {
            string detail = LogitDetailToString(aLevel, aIndent, aHeader, aDepth);

            logger.Log(aLevel, detail);
        }

        public string LogitDetailToString(LogLevel aLevel,
                                          string aIndent, string aHeader,
                                          LogDocDepth aDepth)
        {
            // Only process if the logger it turned on
            if (!WithinLoggerLevel(logger, aLevel))
            {
                return ("");
            }

            var sb = new StringBuilder();

            if (aDepth == LogDocDepth.ONELINE)
            {
                // ONELINE reuses ToString. Other depths write the fields over two lines and then
                // list the attributes.
                sb.Append(aIndent + aHeader + " " + ToString());
            }
            else
            {
                sb.AppendLine((aIndent + aHeader
                               + " GameAttributeComplexItem (" + aDepth.ToString() + "):"));

                sb.AppendLine(aIndent + "    mId=" + mId.ToString() +
                              ", mArea='" + mArea + "'");
                sb.AppendLine(aIndent + "    mIsChosen=" + mIsChosen.ToString() +
                              ", mHasAdvantage=" + mHasAdvantage.ToString() +
                              ", mHasDisadvantage=" + mHasDisadvantage.ToString());
                sb.AppendLine();

                // A null or empty attribute list prints a single note instead of the list.
                if ((mAttributes == null) || (mAttributes.GetCount() < 1))
                {
                    sb.Append(aIndent + "    mAttributes is null or empty");
                }
                else
                {
                    sb.AppendLine(aIndent + "    mAttributes (Count="
                                  + mAttributes.GetCount().ToString() + "):");

                    for (int i = 0; i < mAttributes.GetCount(); i++)
                    {
                        string detail;

                        // ALLCHILDREN passes through unchanged, NOCHILDREN shows each attribute as
                        // one line, WITHCHILDREN logs each attribute at NOCHILDREN, and any other
                        // depth prints "unknown" for each attribute.
                        switch (aDepth)
                        {
                            case LogDocDepth.ALLCHILDREN:
                                detail = (mAttributes[i]
                                          .LogitDetailToString(aLevel,
                                                               aIndent + "    ",
                                                               ("[" + i.ToString() + "]:"),
                                                               aDepth));
                                break;
                            case LogDocDepth.NOCHILDREN:
                                detail = (mAttributes[i]
                                          .LogitDetailToString(aLevel,
                                                               aIndent + "    ",
                                                               ("[" + i.ToString() + "]:"),
                                                               LogDocDepth.ONELINE));
                                break;
                            case LogDocDepth.WITHCHILDREN:
                                detail = (mAttributes[i]
                                          .LogitDetailToString(aLevel,
                                                               aIndent + "    ",
                                                               ("[" + i.ToString() + "]:"),
                                                               LogDocDepth.NOCHILDREN));
                                break;
                            default:
                                detail = "unknown";
                                break;
                        }

                        sb.AppendLine(detail);
                    }
                }

                sb.AppendLine(aIndent  + "    End of GameAttributeComplexItem");
            }

            return sb.ToString();
        }

        public string ToXML()
        {
            try
            {
                // Failures are logged and rethrown wrapped in an Exception whose message is
                // "ToXML".
                var xs = new XmlSerializer(typeof(GameAttributeComplexItem));
                using (var sww = new Utf8StringWriter())
                {
                    xs.Serialize(sww, this);
                    return sww.ToString();
                }
            }
            catch (Exception ex)
            {
                logger.Error("ToXML: Exception '" + ex + "'");
                throw new Exception("ToXML", ex);
            }
        }

        public GameAttributeComplexItem FromXML(string xml)
        {
            // Null or empty xml returns null. This instance is never modified, so callers must use
            // the returned object.
            GameAttributeComplexItem retv = null;
            if ((xml != null) && (xml.Length > 0))
            {
                try
                {
                    var xs = new XmlSerializer(typeof(GameAttributeComplexItem));
                    retv = (GameAttributeComplexItem)xs.Deserialize(new StringReader(xml));
                }
                catch (Exception ex)
                {
                    logger.Error("FromXML: Got exception '" + ex + "'");
                    throw new Exception("FromXML", ex);
                }
            }

            return retv;
        }

        public bool WriteFile(string fileName)
        {
            try
            {
                // Any exception becomes false after an Info log entry.
                using var sw = new StreamWriter(fileName);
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

        public bool ReadFile(string fileName)
        {
            try
            {
                // Replaces every field from the file through Set. On any failure, including an
                // empty file that makes FromXML return null, it returns false before Set has
                // changed anything.
                using var sr = new StreamReader(fileName);
                string xml = sr.ReadToEnd();
                sr.Close();

                var instance = FromXML(xml);
                Set(instance);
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
            string fn = "testGameAttributeComplex.xml";

            logger.Info("");
            logger.Info("Tester:1:");

            GameAttributeComplexItem fi1, fi2, fi3;

            try
            {
                // fi1 starts as a blank group that ReadFile later overwrites with fi2's saved
                // values. fi3 is a copy of sample 1 with only its id changed to 2.
                fi1 = new GameAttributeComplexItem();
                fi2 = BuildSample(1);
                fi3 = new GameAttributeComplexItem(fi2);
                fi3.IdValue = 2;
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

                fi2.Logit(LogLevel.Info, "", "Tester: Logit without indent:", LogDocDepth.ALLCHILDREN);
                fi3.Logit(LogLevel.Info, "   ", "Tester: Logit with indent:", LogDocDepth.ONELINE);
            }
            catch (Exception ex)
            {
                logger.Error("Tester: Logit test got ex: " + ex);
                return false;
            }

            try
            {
                logger.Info("");

                if (!fi2.WriteFile(fn))
                {
                    logger.Info("Tester: WriteFile(" + fn + ") failed, returning false");
                    return false;
                }

                if (!fi1.ReadFile(fn))
                {
                    logger.Info("Tester: Read " + fn + " failed, returning false");
                    return false;
                }

                fi1.Logit(LogLevel.Info, "", "Tester: Read " + fn + ":", LogDocDepth.ALLCHILDREN);
            }
            catch (Exception ex)
            {
                logger.Error("Tester: Read/Write test got ex: " + ex);
                return false;
            }

            logger.Info("Tester: tests completed successfully");

            return true;
        }

        public static GameAttributeComplexItem BuildSample(int aValue)
        {
            logger.Info("BuildSample: aValue='" + aValue.ToString() + "'");

            GameAttributeComplexItem retv;

            // Sample 1 is chosen with both flags set, samples 2 and 3 are unchosen with both flags
            // clear, and any other value gives the blank -1/"unused" group with no attributes. The
            // sample attribute list is copied twice: once here and again inside Set.
            if (aValue == 1)
            {
                retv = new GameAttributeComplexItem
                    (1, "aaa", new GameAttributeList(GameAttributeList.BuildSample(aValue)),
                     true, true, true);
            }
            else if (aValue == 2)
            {
                retv = new GameAttributeComplexItem
                    (2, "bbb", new GameAttributeList(GameAttributeList.BuildSample(aValue)),
                     false, false, false);
            }
            else if (aValue == 3)
            {
                retv = new GameAttributeComplexItem
                    (3, "ccc", new GameAttributeList(GameAttributeList.BuildSample(aValue)),
                     false, false, false);
            }
            else
            {
                retv = new GameAttributeComplexItem
                    (-1, "unused", new GameAttributeList(), false, false, false);
            }

            return retv;
        }

        public bool UpdateSample()
        {
            logger.Info("UpdateSample:1: mId = 2");
            // Always succeeds; it only changes the id.
            mId = 2;
            return true;
        }

        public GameAttributeItem GetAttributeById(int aId)
        {
            // The lookup is delegated to GameAttributeList.GetId, which decides what comes back
            // for an unknown id.
            return AttributesValue.GetId(aId);
        }

        public void ClearChoices()
        {
            IsChosenValue = false;
            // Clears the group flag and each attribute's own flag, so IsChosenValue no longer
            // blocks AddAttributesOfType.
            foreach (var gai in AttributesValue.TheListValue) gai.IsChosenValue = false;
        }

        /// <summary>
        /// Appends matching attributes to aUnalloc without checking what is already there, so
        /// calling it twice adds the same attributes twice. Example: with HasAdvantage true and
        /// HasDisadvantage false, a call with aIsAdvantage false returns at the flag check and adds
        /// none.
        /// </summary>
        public void AddAttributesOfType(List<GameAttributeItem> aUnalloc, bool aIsAdvantage)
        {
            // nothing to offer once this group has been chosen
            if (IsChosenValue) return;

            if ((aIsAdvantage && !HasAdvantageValue) || (!aIsAdvantage && !HasDisadvantageValue))
            {
                return;
            }

            // Attributes are matched only on IsAdvantageValue; their own IsChosenValue is not
            // checked here.
            foreach (GameAttributeItem gai in mAttributes)
            {
                if (gai.IsAdvantageValue == aIsAdvantage)
                {
                    aUnalloc.Add(gai);
                }
            }
        }
    }
}
