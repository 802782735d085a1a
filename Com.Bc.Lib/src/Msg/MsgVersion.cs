/*
 * Holds a four-part version in public integer fields, prints it as dotted text and compares
 * versions by value. Equals and the == operator screen out nulls and other types before handing
 * off to Compare, so all three agree, and GetHashCode stays consistent with them.
 */
using System;

namespace Com.Bc.Lib.Msg
{
    /// <summary>
    /// 메시지 버전 클래스
    /// </summary>
    public class MsgVersion
    {
        #region 멤버 변수 선언

        /// <summary>
        /// 버전 1/4
        /// </summary>
        public int V1;

        /// <summary>
        /// 버전 2/4
        /// </summary>
        public int V2;

        /// <summary>
        /// 버전 3/4
        /// </summary>
        public int V3;

        /// <summary>
        /// 버전 4/4
        /// </summary>
        public int V4;

        #endregion

        #region 생성자 선언

        /// <summary>
        /// 생성자
        /// </summary>
        public MsgVersion()
            : base()
        {
        }

        /// <summary>
        /// 생성자
        /// </summary>
        /// <param name="ver1"></param>
        /// <param name="ver2"></param>
        /// <param name="ver3"></param>
        /// <param name="ver4"></param>
        public MsgVersion(int ver1, int ver2, int ver3, int ver4) : this()
        {
            V1 = ver1;
            V2 = ver2;
            V3 = ver3;
            V4 = ver4;
        }
        #endregion

        #region - ToString () 문자열 변환
        public override string ToString()
        {
            return string.Format("{0}.{1}.{2}.{3}", V1, V2, V3, V4);
        }

        #endregion

        #region - 비교 함수 Compare

        /// <summary>
        /// 비교 함수
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public bool Compare(MsgVersion obj)
        {
            // Equal only when all four parts match; obj must not be null, since its fields are
            // read directly, so Equals and == check for null first.
            if (this.V1 == obj.V1 && this.V2 == obj.V2 && this.V3 == obj.V3 && this.V4 == obj.V4) return true;
            return false;
        }

        #endregion
        #region Overridden Equals(Object)
        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }

            MsgVersion question = obj as MsgVersion;

            //This is null if the object was not assignable (wasn't MsgVersion type)
            if ((Object)question == null)
            {
                return false;
            }
            return this.Compare(question);
        }
        #endregion Overridden Equals(Object)

        #region Overridden GetHashCode() per rules
        public override int GetHashCode()
        {
            return ((V1 * 1000000) + (V2 * 10000) + (V3 * 100) + V4);
        }
        #endregion Overridden GetHashCode() per rules

        #region == and != operators

        public static bool operator ==(MsgVersion obj1, MsgVersion obj2)
        {
            // This also covers both sides being null, which counts as equal.
            if (ReferenceEquals(obj1, obj2)) return true;
            // Casting to object keeps these null tests from calling this operator again.
            if ((Object)obj1 == null || (Object)obj2 == null) return false;
            return obj1.Compare(obj2);
        }

        public static bool operator !=(MsgVersion obj1, MsgVersion obj2)
        {
            return !(obj1 == obj2);
        }
        #endregion
    }
}
