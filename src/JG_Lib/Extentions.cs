/*
 * General helpers: a lazily computed value holder, plain float copies of Vector3 and Quaternion
 * with implicit conversions both ways, string helpers that join, truncate or wrap text in
 * rich-text tags, and array and list helpers that return a changed result. None of these types
 * shares state with another; the string and collection helpers are extension methods called on
 * their inputs. The array helpers work on clones, so the array passed in is left as it was.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;

namespace JG_Lib
{
    public class LazyField<T>
    {
        private T m_Field;
        private bool m_HasValue;
        private Func<T> GetField;
        public T field
        {
            get
            {
                // Calls the getter again when nothing is cached or the cached value is null. A
                // getter that returns null is therefore called on every read, while a non-null
                // result is kept for the life of this object.
                if (!m_HasValue || m_Field == null)
                {
                   m_Field = GetField();
                   m_HasValue = true;
                }

                return m_Field;
            }
        }
        
        public static LazyField<T> Get(Func<T> getter)
        {
            return new LazyField<T>(getter);
        }
       
        
        public LazyField(Func<T> GetField)
        {
            this.GetField = GetField;
        }
        
        /// <summary>
        /// Reading through the conversion triggers the same lazy fetch; converting a null LazyField
        /// reference throws NullReferenceException.
        /// </summary>
        public static implicit operator T (LazyField<T> lazyField)
        {
            return lazyField.field;
        }
       
    }

    /// <summary>
    /// Class copy of a Vector3's three components. Being a reference type, an instance is shared
    /// when passed around, and each implicit conversion builds a new object.
    /// </summary>
    public class SerializableVector3
    {
        public float x, y, z;
        public SerializableVector3()
        {
            
        }
        public SerializableVector3(Vector3 v3)
        {
            x = v3.x;
            y = v3.y;
            z = v3.z;
        }
        public SerializableVector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }
        /// <summary>
        /// Copy constructor; it reads v3's fields directly, so a null argument throws.
        /// </summary>
        public SerializableVector3(SerializableVector3 v3)
        {
            x = v3.x;
            y = v3.y;
            z = v3.z;
        }
        
        public static implicit operator SerializableVector3(Vector3 v3)
        {
            return new SerializableVector3(v3);
        }
        public static implicit operator Vector3(SerializableVector3 v3)
        {
            return new Vector3(v3.x, v3.y, v3.z);
        }

        public override string ToString()
        {
            return "(" + x +"," + y + "," + z + ")";
        }
    }

    /// <summary>
    /// Same pattern for a Quaternion. Converting back passes x, y, z and w straight to the
    /// Quaternion constructor without normalizing them.
    /// </summary>
    public class SerializableQuaternion
    {
        public float x, y, z,w;
        public SerializableQuaternion()
        {
            
        }
        public SerializableQuaternion(Quaternion q)
        {
            x = q.x;
            y = q.y;
            z = q.z;
            w = q.w;
        }
        public SerializableQuaternion(float x, float y, float z, float w)
        {
            this.x = x;
            this.y = y;
            this.z = z;
            this.w = w;
        }
        public SerializableQuaternion(SerializableQuaternion q)
        {
            x = q.x;
            y = q.y;
            z = q.z;
            w = q.w;
        }
        public static implicit operator SerializableQuaternion(Quaternion q)
        {
            return new SerializableQuaternion(q);
        }
        public static implicit operator Quaternion(SerializableQuaternion q)
        {
            return new Quaternion(q.x, q.y, q.z, q.w);
        }
        
    }
    public static class StringExtentions
    {
        /// <summary>
        /// Converts to a list and delegates; a null array throws in ToList instead of giving an
        /// empty string.
        /// </summary>
        public static string GetString(this string[] strings)
        {
            return GetString(strings.ToList());
        }
        /// <summary>
        /// Builds "(a,b,c)": the opening parenthesis first, a comma after each item but the last,
        /// the closing parenthesis after the last. A null or empty list gives an empty string, not
        /// "()"; ["x"] gives "(x)". A null item adds nothing between its commas.
        /// </summary>
        public static string GetString(this List<string> strings)
        {
            if (strings == null || strings.Count == 0) return "";
            string str = "(";
            for (var i = 0; i < strings.Count; i++)
            {
                var s = strings[i];
                str += s;
                if (i != strings.Count- 1)
                {
                    str += ",";
                }
                else
                {
                    str += ")";
                }
            }

            return str;
        }
        /// <summary>
        /// Truncates first, then replaces each line break with turnLineBreaksTo; null skips the
        /// replacement. Because truncation happens first, a replacement longer than one character
        /// can leave the result longer than maxCharCount.
        /// </summary>
        public static string ReformString(this string s,string turnLineBreaksTo,int maxCharCount)
        {
            var formedString = CutString(s,maxCharCount);  
            if (turnLineBreaksTo != null)
            {
                 formedString = Regex.Replace(formedString,Constants.SpacesAndBreaksRegexPattern, turnLineBreaksTo);
            }

            return formedString;
        }
        /// <summary>
        /// Returns at most the first maxCharCount characters, appended one at a time; null input
        /// gives an empty string. "hello" with 3 gives "hel", and a negative count runs the loop
        /// zero times, giving an empty string.
        /// </summary>
        public static string CutString(this string s, int maxCharCount)
        {
           
            string retStr = "";
            if (s == null) return "";
            if(s.Length > maxCharCount)
            {
                for(int i = 0; i < maxCharCount;i++)
                {
                    retStr += s[i];
                }
            }
            else
            {
                retStr = s;
            }
            return retStr;
        }
        
        /// <summary>
        /// The result comes back through the out parameter, not a return value; the text is wrapped
        /// in a Unity rich-text bold tag.
        /// </summary>
        public static void GetBold(this string s,out string bold)
        {
            string B = "<b>";
            string text = s;
            string BE = "</b>";
            bold = B + text + BE;
        }
        public static void GetItalic(this string s,out string italic)
        {
            string I = ("<i>");
            string text = s;
            string IE = "</i>";
            italic = I + text + IE;
        }
        public static void GetColored( this string s, Color color,out string colored)
        {
            // ToHtmlStringRGBA gives eight hex digits including alpha, so opaque red yields
            // <color=#FF0000FF>.
            string hexColor = ColorUtility.ToHtmlStringRGBA(color);
            string StartColor = "<color=#" + hexColor + ">";
            string text = s;
            string EndColor = "</color>";
            colored = StartColor + text + EndColor;
        }
    }
    public static class ArrayExtentions
    {
        /// <summary>
        /// An out-of-range index returns an unchanged copy instead of throwing.
        /// </summary>
        public static T[] RemoveElementFromArray<T>(this T[] array, int index)
        {
            T[] newArray = (T[]) array.Clone();
            if (index >= 0 && index < array.Length)
            {
                List<T> list = newArray.ToList();
                list.RemoveAt(index);
                newArray = list.ToArray();
            }

            return newArray;
        }

        /// <summary>
        /// Swaps within the list returned by DuplicateList. from is read before any check, so an
        /// out-of-range from throws, while an out-of-range to returns the list unswapped. [a,b,c]
        /// with from 0 and to 2 passes the second test and gives [c,b,a].
        /// </summary>
        public static List<T> SwapInList<T>(this List<T> list, int from, int to)
        {
            List<T> newArray = list.DuplicateList();
            T firstValue = newArray[from];
            if (from > to && to >= 0)
            {
                newArray[from] = newArray[to];
                newArray[to] = firstValue;
            }

            if (from <= to && to < list.Count)
            {
                newArray[from] = newArray[to];
                newArray[to] = firstValue;
            }

            return newArray;
        }

        /// <summary>
        /// Array form of the swap; [a,b,c] with from 2 and to 0 takes the first branch and gives
        /// [c,b,a].
        /// </summary>
        public static T[] SwapInArray<T>(this T[] array, int from, int to)
        {
            T[] newArray = (T[]) array.Clone();
            T firstValue = newArray[from];
            if (from > to && to >= 0)
            {
                newArray[from] = newArray[to];
                newArray[to] = firstValue;
            }

            if (from <= to && to < array.Length)
            {
                newArray[from] = newArray[to];
                newArray[to] = firstValue;
            }

            return newArray;
        }

        /// <summary>
        /// Pads with default(T) or trims from the end to reach newSize: a two-item list resized to
        /// 4 gains two defaults, and resized to 1 keeps only its first item. A negative newSize
        /// makes RemoveRange throw.
        /// </summary>
        public static List<T> ReSizeList<T>(this List<T> list, int newSize)
        {
            List<T> newArray = list.DuplicateList();
            if (newArray.Count < newSize)
                newArray.AddRange(Enumerable.Repeat(default(T), newSize - newArray.Count));
            else if (newArray.Count > newSize)
                newArray.RemoveRange(newSize, newArray.Count - newSize);
            return newArray;
        }
        /// <summary>
        /// Always allocates a new array of bySize and copies the overlapping prefix, so growing
        /// pads with default(T) and shrinking drops the tail. A negative bySize throws at
        /// allocation.
        /// </summary>
        public static T[] ReSizeArray<T>(this T[] array, int bySize)
        {
            T[] newArray = new T[bySize];
            if (array.Length <= bySize)
            { 
                for (int i = 0; i < array.Length; i++)
                {
                    newArray[i] = array[i];
                }
            }
            else if (array.Length > bySize)
            {
                for (int i = 0; i < bySize; i++)
                {
                    newArray[i] = array[i];
                }
            }

            return newArray;
        }
    }
}
