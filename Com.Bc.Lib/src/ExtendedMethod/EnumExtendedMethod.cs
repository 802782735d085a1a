using System;
using System.Linq;

namespace Com.Bc.Lib
{
	namespace ExtendedMethod
	{
		public class EnumStringValueAttribute : System.Attribute
		{
			private string m_value;

			public EnumStringValueAttribute(string value)
			{
				m_value = value;
			}

			public string Value
			{
				get
				{
					return m_value;
				}
			}
		}

		public static class EnumExtendedMethod
		{
			/// <summary>
			/// Gets object's string value from StringValueAttribute.
			/// </summary>
			/// <param name="value">The value of type Enum.</param>
			/// <returns>Returns a Enum type of string value.</returns>
			public static string GetStringValue(this Enum value)
			{
				string stringValue = null;

				// Get Type information.
				Type type = value.GetType();

				System.Reflection.FieldInfo fieldInfo = type.GetField(value.ToString());

				// 조합된 flag 값이나 정의되지 않은 값은 필드가 없다.
				if (fieldInfo == null)
				{
					return stringValue;
				}

				EnumStringValueAttribute[] attribs = fieldInfo.GetCustomAttributes(typeof(EnumStringValueAttribute), false) as EnumStringValueAttribute[];

				if (attribs.Length > 0)
				{
					stringValue = attribs[0].Value;
				}

				return stringValue;
			}

			/// <summary>
			/// Checks whether specific enum contains given string value.
			/// </summary>
			/// <param name="value">The value of type Enum.</param>
			/// <param name="stringValue">The string value.</param>
			/// <returns>Returns true if this instance contains string value otherwise false.</returns>

			public static bool IsStringValue(this Enum value, string stringValue)
			{
				object tmp = GetEumValue(value, stringValue, false);

				return tmp != null;
			}

            public static Enum GetEumValue(this Enum value, string stringValue, bool ignoreCase = false)
            {
                Enum tmp = null;
                string strValue = null;
                Type type = value.GetType();
                // Get fieldinfo for this type
                System.Reflection.FieldInfo[] fieldInfo = type.GetFields();
                for (int i = 0; i < fieldInfo.Length; i++)
                {
                    System.Reflection.FieldInfo field = fieldInfo[i];
                    EnumStringValueAttribute[] attribs = field.GetCustomAttributes(typeof(EnumStringValueAttribute), false) as EnumStringValueAttribute[];

                    if (attribs.Length > 0)
                        strValue = attribs[0].Value;

                    if (String.Compare(strValue, stringValue, ignoreCase) == 0)
                    {
                        tmp = (Enum)Enum.Parse(type, field.Name);
                        break;
                    }
                }

                return tmp;
            }

            public static int CompareStringValue(this Enum value, string stringValue)
            {
                string strVal = GetStringValue(value);

                if (strVal == null) return -1;

                return strVal.CompareTo(stringValue);
            }
        }
    }
}
