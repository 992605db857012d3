/*
 * Extracts the text between a start marker and an end marker. Find strips every space from the
 * text and both markers before searching, while Find2 searches the text as given. The
 * four-argument Find can also parse the extracted text as hexadecimal through Convert16To10. All
 * of them return an empty string for null arguments or a missing start marker, and they read to
 * the end of the text when the end marker is absent.
 */
using System;

namespace PELRIFEN.SerialPort
{
    /// <summary>
    /// 字符串操作类
    /// </summary>
    public class StringUtil
    {
        /// <summary>
        /// 画线取中间数据
        /// </summary>
        /// <param name="doc">原字符串</param>
        /// <param name="startTag">开始符</param>
        /// <param name="endTag">结束符</param>
        /// <returns></returns>
        public static string Find(string doc, string startTag, string endTag)
        {
            //整型变量
            int startIndex;
            int endIndex;
            int length;

            //检查参数
            if (doc == null || startTag == null || endTag == null)
            {
                return string.Empty;
            }

            doc = doc.Replace(" ", "");
            startTag = startTag.Replace(" ", "");
            endTag = endTag.Replace(" ", "");

            //查找开始标记
            startIndex = doc.IndexOf(startTag) + startTag.Length;

            //没有找到开始标记
            if (startIndex < startTag.Length)
            {
                return string.Empty;
            }

            //查找结束标记
            endIndex = doc.IndexOf(endTag, startIndex);

            //没有找到结束标记
            if (endIndex == -1)
            {
                endIndex = doc.Length;
            }

            //计算子串长度
            length = endIndex - startIndex;

            //返回值
            return doc.Substring(startIndex, length);
        }


        /// <summary>
        /// 首次画线取中间数据-不去除空格
        /// </summary>
        /// <param name="doc">原字符串</param>
        /// <param name="startTag">开始符</param>
        /// <param name="endTag">结束符</param>
        /// <returns></returns>
        public static string Find2(string doc, string startTag, string endTag)
        {
            //整型变量
            int startIndex;
            int endIndex;
            int length;

            //检查参数
            if (doc == null || startTag == null || endTag == null)
            {
                return string.Empty;
            }

            //查找开始标记
            startIndex = doc.IndexOf(startTag) + startTag.Length;

            //没有找到开始标记
            if (startIndex < startTag.Length)
            {
                return string.Empty;
            }

            //查找结束标记
            endIndex = doc.IndexOf(endTag, startIndex);

            //没有找到结束标记
            if (endIndex == -1)
            {
                endIndex = doc.Length;
            }

            //计算子串长度
            length = endIndex - startIndex;

            //返回值
            return doc.Substring(startIndex, length);
        }

        /// <summary>
        /// 画线取中间数据
        /// </summary>
        /// <param name="doc">原字符串</param>
        /// <param name="startTag">开始符</param>
        /// <param name="endTag">结束符</param>
        /// <param name="is16">true：16转10   false：不转</param>
        /// <returns></returns>
        public static string Find(string doc, string startTag, string endTag, bool is16)
        {
            //整型变量
            int startIndex;
            int endIndex;
            int length;

            //检查参数
            if (doc == null || startTag == null || endTag == null)
            {
                return string.Empty;
            }

            doc = doc.Replace(" ", "");
            startTag = startTag.Replace(" ", "");
            endTag = endTag.Replace(" ", "");

            //查找开始标记
            startIndex = doc.IndexOf(startTag) + startTag.Length;

            //没有找到开始标记
            if (startIndex < startTag.Length)
            {
                return string.Empty;
            }

            //查找结束标记
            endIndex = doc.IndexOf(endTag, startIndex);

            //没有找到结束标记
            if (endIndex == -1)
            {
                endIndex = doc.Length;
            }

            //计算子串长度
            length = endIndex - startIndex;

            string result = "";

            if (is16)
            {
                // An extracted "1F" is returned as "31". Text that is not valid hexadecimal comes
                // back empty.
                result = Convert16To10(doc.Substring(startIndex, length));
            }
            else
            {
                result = doc.Substring(startIndex, length);
            }
            return result;
        }


        /// <summary>
        /// 16进制转10进制
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static string Convert16To10(string str)
        {
            try
            {
                if (str != null && str != "")
                {
                    str = str.Replace(" ", "");
                    // Base-16 parsing reads at most eight digits as a 32-bit value, so "FFFFFFFF"
                    // gives "-1". Invalid digits or longer input throw, and the result is an empty
                    // string.
                    int num = Convert.ToInt32(str, 16);
                    return num.ToString();
                }
            }
            catch
            {
            }
            return string.Empty;
        }
    }
}
