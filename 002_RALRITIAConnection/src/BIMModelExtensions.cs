/*
 * Converts between DateTime or tick values and integer timestamps in JSON, and decides whether a
 * model property is present for the model's Level. The two DateTime converters are attached per
 * property and delegate the arithmetic to UtilityHelper; BIMNanoDateConverter offsets raw longs by
 * the 1970 epoch in ticks. The Exist overloads read BIMModelAttribute on the model's class first,
 * then BIMPropertyAttribute on the property.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using RALRITIA.Common;
using System;
using System.Reflection;

namespace RALRITIA.Connection
{
    public class BIMModelDateConverter : JsonConverter
    {
        /// <summary>
        /// Writes nothing for null, rejects any non-DateTime with ArgumentException, and otherwise
        /// writes the GetTSSince1970UTC timestamp of the value with no time zone shift.
        /// </summary>
        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            if (value == null)
                return;

            if (!(value is DateTime))
                throw new ArgumentException("value");

            //从js的 new DateTime()中返回的就是GMT时间，所以不用另外进行转换
            long ts = UtilityHelper.GetTSSince1970UTC((DateTime)value);
            writer.WriteValue(ts);
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            // Only an integer token is read; a JSON null becomes null only for a DateTime? target,
            // and any other token, or null for a plain DateTime, throws ArgumentException.
            if (reader.TokenType != JsonToken.Integer)
            {
                if (reader.TokenType == JsonToken.Null && typeof(DateTime?) == objectType)
                {
                    return null;
                }

                throw new ArgumentException("existingValue");
            }

            JToken.Load(reader);

            if (reader.Value == null)
            {
                if (typeof(DateTime?) == objectType)
                {
                    return null;
                }

                throw new ArgumentNullException(string.Format("{0}.{1}", "reader", "Value"));
            }

            return UtilityHelper.ByTSSince1970UTC((long)reader.Value);
        }

        /// <summary>
        /// Returning true for every type leaves all type checking to WriteJson and ReadJson.
        /// </summary>
        public override bool CanConvert(Type objectType)
        {
            return true;
        }
    }

    /// <summary>
    /// Same null and token rules as BIMModelDateConverter, but writing shifts the value by eight
    /// hours and reading goes through ByTSSince1970UTC8.
    /// </summary>
    public class BIMModelDateUTC8Converter : JsonConverter
    {
        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            if (value == null)
                return;

            if (!(value is DateTime))
                throw new ArgumentException("value");

            //从js的 new DateTime()中返回的就是GMT时间，所以不用另外进行转换
            long ts = UtilityHelper.GetTSSince1970UTC(((DateTime)value).AddHours(-8));
            // The value is UTC+8, as ReadJson gives it: eight hours are subtracted before the
            // conversion, as in ToUTC8Long, so 08:00 is written as the 00:00 UTC value.
            writer.WriteValue(ts);
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            if (reader.TokenType != JsonToken.Integer)
            {
                if (reader.TokenType == JsonToken.Null && typeof(DateTime?) == objectType)
                {
                    return null;
                }

                throw new ArgumentException("existingValue");
            }

            JToken.Load(reader);

            if (reader.Value == null)
            {
                if (typeof(DateTime?) == objectType)
                {
                    return null;
                }

                throw new ArgumentNullException(string.Format("{0}.{1}", "reader", "Value"));
            }

            return UtilityHelper.ByTSSince1970UTC8((long)reader.Value);
        }

        public override bool CanConvert(Type objectType)
        {
            return true;
        }
    }

    /// <summary>
    /// Maps a long holding .NET ticks to ticks counted from the 1970 UTC epoch and back, with no
    /// null support; e.g. epoch ticks plus 10,000,000 (one second) is written as 10000000, and
    /// reading 10000000 returns that sum.
    /// </summary>
    public class BIMNanoDateConverter : JsonConverter
    {
        /// <summary>
        /// 1970中美标准时间基准的.net ticks
        /// </summary>
        private static long dt_1970 = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).Ticks;

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            if (value == null)
                return;

            if (!(value is long))
                throw new ArgumentException();

            long ts = (long)value - dt_1970;
            
            writer.WriteValue(ts);
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            if (reader.TokenType != JsonToken.Integer)
            {
                throw new ArgumentException();
            }

            JToken.Load(reader);

            if (reader.Value == null)
            {
                throw new ArgumentNullException();
            }

            long ts = (long)reader.Value;

            return dt_1970 + ts;
        }

        public override bool CanConvert(Type objectType)
        {
            return true;
        }
    }

    public static class ModelExtensions
    {
        /// <summary>
        /// Gives the same timestamp BIMModelDateConverter writes for the value.
        /// </summary>
        public static long ToLong(this DateTime dt)
        {
            return UtilityHelper.GetTSSince1970UTC(dt);
        }

        /// <summary>
        /// Matches the value BIMModelDateUTC8Converter writes for the same DateTime.
        /// </summary>
        public static long ToUTC8Long(this DateTime dt)
        {
            return UtilityHelper.GetTSSince1970UTC(dt.Subtract(TimeSpan.FromHours(8)));
        }

        /// <summary>
        /// The first BIMPropertyAttribute found, inherited ones included, decides: its level is a
        /// bit mask tested against the bit numbered by the object's Level. Without one, the
        /// property counts as present only on a Full-level object.
        /// </summary>
        private static bool ExistProperty(IBIMModelLevel obj, PropertyInfo property)
        {
            object[] atts = property.GetCustomAttributes(typeof(BIMPropertyAttribute), true);
            if (atts != null && atts.Length != 0)
            {
                foreach (object att in atts)
                {
                    BIMPropertyAttribute propertyAtt = att as BIMPropertyAttribute;
                    if (propertyAtt != null)
                    {
                        // << binds tighter than &, so this is level & (1 << Level); e.g. a Level
                        // whose int value is 2 tests bit value 4.
                        return ((int)propertyAtt.level & 1 << (int)obj.Level) != 0;
                    }
                }
            }

            return obj.Level == BIMModelLevel.Full;
        }

        /// <summary>
        /// A null object has no properties. If the class carries BIMModelAttribute with hasLevel
        /// false, every property is present exactly when Level is Full; with hasLevel true or no
        /// such attribute, ExistProperty decides.
        /// </summary>
        public static bool Exist(this IBIMModelLevel obj, PropertyInfo property)
        {
            if (obj == null)
                return false;

            //首先判断当前的对象模型是否支持级联选项
            object[] model_atts = obj.GetType().GetCustomAttributes(typeof(BIMModelAttribute), true);
            if (model_atts != null && model_atts.Length != 0)
            {
                foreach (object att in model_atts)
                {
                    BIMModelAttribute modelAtt = att as BIMModelAttribute;
                    if (modelAtt != null)
                    {
                        if (!modelAtt.hasLevel)
                        {
                            return obj.Level == BIMModelLevel.Full;
                        }

                        // Only the first BIMModelAttribute is consulted.
                        break;
                    }
                }
            }

            //具体判断对象是否存在特定属性
            return ExistProperty(obj, property);
        }

        /// <summary>
        /// The property lookup sits inside the BIMModelAttribute branch, so unlike the PropertyInfo
        /// overload, a class without that attribute yields false.
        /// </summary>
        public static bool Exist(this IBIMModelLevel obj, string propertyName)
        {
            if (obj == null)
                return false;

            //首先判断当前的对象模型是否支持级联选项
            object[] model_atts = obj.GetType().GetCustomAttributes(typeof(BIMModelAttribute), true);
            if (model_atts != null && model_atts.Length != 0)
            {
                foreach (object att in model_atts)
                {
                    BIMModelAttribute modelAtt = att as BIMModelAttribute;
                    if (modelAtt != null)
                    {
                        if (!modelAtt.hasLevel)
                        {
                            return obj.Level == BIMModelLevel.Full;
                        }
                        break;
                    }
                }

                // Takes the first public property whose name equals propertyName exactly, case
                // included; no match returns false.
                foreach (PropertyInfo pi in obj.GetType().GetProperties())
                {
                    if (pi.Name == propertyName)
                    {
                        return ExistProperty(obj, pi);
                    }
                }
            }

            //默认返回false
            return false;
        }
    }
}
