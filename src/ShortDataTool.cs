/*
 * Converts data two ways: a comma-separated board string into a shorter one-character-per-token
 * form and back, and a long hex string into base-62 chunks and back. PrintSamples maps each board
 * token to one symbol and then reverses the mapping. It then splits the hex string with
 * SplitHex16StringWithLength into pieces of at most 15 digits, writes each piece in base 62 with
 * Number, and parses the pieces back. Number writes a positive long as digits taken from its
 * Characters string, and FromString reverses that.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ShortDataTool : MonoBehaviour {

    public ShortDataTool() {
    }

    public void PrintSamples() {
        Number num1 = new Number("01");
        Number num2 = new Number("01234567");
        Number num3 = new Number("0123456789ABCDEF");
        Number num4= new Number("爹妈说名字太长躲在树后面会被部落发现");
        // Base 62 built from 10 digits, 26 lowercase and 26 uppercase letters: the symbol at index
        // i has digit value i, so '0' is 0 and 'Z' is 61.
        Number num5 = new Number("0123456789abcdefghijklmnopqrstuvwxyzABCDEFGHIJKLMNOPQRSTUVWXYZ");

        // Each board token is looked up in tokens and replaced by the symbol at the same index;
        // "-" takes the next character too and "n" takes four, so "-1" and "null" stay whole,
        // while "21" is read as "2" then "1".
        string board = "7,4,0@0,7,3/8,4,1,8,3,0,4,4,0/1,1/null,0,0,1,1,1#6,0,2$1,5,2/7,2,0,-1,1,1/1/0,2,1,0,0#6,10,3$2,21,3/0,0,1,6,3,1,-1,2,2/1,1/0,0,1,0,0,0#0,2,1$3,14,3/5,0,0,9,2,1,-1,3,2/1,1/0,1,1,0,1,0#0,4,1$4,18,3/2,0,2,7,6,0,-1,4,2/1,1/3,1,1,1,1,0#4,10,3$5,10,2/3,1,0,-1,5,1/1/4,1,1,0,0#0,6,1$6,11,2/2,5,0,-1,6,1/1/4,0,1,0,0#0,8,1";
        // The split yields 35 tokens, fewer than the 62 symbols, so each token gets its own
        // character; a token's position in this list is its code, so reordering it changes every
        // encoded board.
        string tokenText = "-1_0_1_2_3_4_5_6_7_8_9_10_11_12_13_14_15_16_17_18_19_20_21_22_23_24_25_26_27_@_/_null_#_$_,";
        string symbols = "0123456789abcdefghijklmnopqrstuvwxyzABCDEFGHIJKLMNOPQRSTUVWXYZ";
        string[] tokenArray = tokenText.Split('_');
        List<string> tokens = new List<string>();
        foreach (string item in tokenArray) {
            tokens.Add(item);
        }

        string shortBoard = string.Empty;
        for (int i = 0; i < board.Length; i++) {
            string s = board.Substring(i, 1);
            if (s == "-") {
                s = board.Substring(i, 2);
                // This extra step, together with the loop's own i++, skips the second character of
                // a "-1" token that was already consumed.
                i++;
            }

            if (s == "n") {
                s = board.Substring(i, 4);
                // Together with the loop's i++, this moves past all four characters of "null".
                i = i + 3;
            }
            // A token missing from tokens gives index -1, and symbols[-1] throws.
            int index = tokens.IndexOf(s);
            // Trace: "-1" is at index 0 and becomes '0', "0" is at index 1 and becomes '1', and
            // "," is at index 34 and becomes 'y'.
            shortBoard += symbols[index];
        }
        print(shortBoard);

        string longBoard = string.Empty;
        for (int i = 0; i < shortBoard.Length; i++) {
            // Reverse mapping: each character turns back into its token, so longBoard rebuilds board.
            longBoard += tokens[symbols.IndexOf(shortBoard[i])];
        }
        print(longBoard);

        string hex16 = "FFFFFFFFFFFFFFF3131cdafde";
        string result = string.Empty;

        // Trace: the 25-digit string splits into "FFFFFFFFFFFFFFF" (15 digits) and "3131cdafde"
        // (10 digits).
        List<string> chunks = SplitHex16StringWithLength(hex16, 15);
        foreach (string s in chunks) {
            // A 15-digit chunk is at most 2^60 - 1, which fits in a long; the "-" separator is
            // needed because base-62 pieces vary in length.
            result += "-" + num5.ToString(Convert.ToInt64(s, 16));
        }
        print("转换前16进制字符串：" + hex16);
        print("转换后62字符串：" + result);

        // Drops the leading "-" so that Split does not return an empty first part.
        result = result.Substring(1, result.Length - 1);
        string[] parts = result.Split('-');
        string hex161 = string.Empty;
        foreach (string part in parts) {
            long l1 = num5.FromString(part);
            // Convert.ToString writes the value back as lowercase hex.
            hex161 += Convert.ToString(l1, 16);
        }
        print(hex161);
    }

    /// <summary>
    /// 根据给定长度分割一个16进制字符串
    /// </summary>
    /// <param name="strHex16">一个16进制字符串</param>
    /// <param name="MaxLength">分割给定的长度</param>
    public List<string> SplitHex16StringWithLength(string strHex16, int MaxLength) {
        string str0 = string.Empty;
        List<string> listStr = new List<string>();
        // i is the number of full-length chunks.
        int i = strHex16.Length / MaxLength; //哈希表的个数
        if (strHex16.Length % MaxLength != 0) {
            // Runs i + 1 times, and the last pass takes the remainder. Trace with length 25 and
            // MaxLength 15: i = 1; j = 0 takes 15 characters; j = 1 has 10 left, not more than 15,
            // so it takes 25 % 15 = 10.
            for (int j = 0; j <= i; j++) {
                if (strHex16.Length - j * MaxLength > MaxLength) {
                    str0 = strHex16.Substring(j * MaxLength, MaxLength);
                    listStr.Add(str0);
                } else {
                    str0 = strHex16.Substring(j * MaxLength, strHex16.Length % MaxLength);
                    listStr.Add(str0);
                }
            }
        } else {
            // The length divides evenly, so i full chunks are taken; an empty input gives i = 0
            // and an empty list.
            for (int j = 0; j < i; j++) {
                str0 = strHex16.Substring(j * MaxLength, MaxLength);
                listStr.Add(str0);
            }
        }
        return listStr;
    }

    /// <summary>
    /// Logs the number, the symbol set and base, the encoded form, and the decoded value, so a
    /// round trip can be checked by eye.
    /// </summary>
    private void PrintConversion(long number, Number adapter) {
        Debug.Log("输入数字:" + number);
        Debug.Log("规则：" + adapter.Characters + "\t 进制：" + adapter.Length);
        var k = adapter.ToString(number);
        Debug.Log("转换结果：" + k);

        var h = adapter.FromString(k);
        Debug.Log("逆向转换结果：" + h);
        Debug.Log("============ 无聊的分割线 ============");
    }
}
class Number {
    public Number(){
        Characters = "0123456789";
    }

    public Number(string characters){
        Characters = characters;
    }
    /// <summary>
    /// 各数值符号，推荐传入ascii连续值
    /// </summary>
    public string Characters { get; set; }
    /// <summary>
    /// 转换进制的长度，即数值符号数量
    /// </summary>
    public int Length {
        get {
            // A null Characters gives a base of 0.
            return Characters?.Length ?? 0;
        }
    }
    /// <summary>
    /// 进制转换
    /// </summary>
    public string ToString(long number) {
        var result = new List<string> { };
        long _number = number;

        // Repeated division: each remainder is the next lowest digit and is inserted at the front.
        // Trace in base 62 with 62: remainder 0 gives "0" and quotient 1; then remainder 1 puts
        // "1" in front, giving "10". Zero or a negative number skips the loop and returns an empty
        // string.
        while (_number > 0) {
            long _remainder = _number % Length;
            _number = Math.Abs(_number/Length);
            string ascii = Characters[Convert.ToInt32(_remainder)].ToString();
            result.Insert(0, ascii);
        }

        return String.Join(String.Empty, result.ToArray());
    }

    /// <summary>
    /// 逆向计算，获取指定的数值
    /// </summary>
    public long FromString(string str) {
        long result = 0;
        int length = 0;
        char[] s = str.ToCharArray();
        Array.Reverse(s);
        char m;
        string reversed = new string(s);
        // Reads from the least significant digit. The place counter advances only for characters
        // found in Characters, so other characters are skipped as if absent. Trace of "10" in base
        // 62: '0' adds 0, then '1' adds 1 * 62^1 = 62. If a symbol repeats in Characters, IndexOf
        // uses its first position. An empty string gives 0.
        for (int i = 0; i < reversed.Length; i++) {
            m = reversed[i];
            if (Characters.Contains(m.ToString())) {
                result = result + (Characters.IndexOf(m) * (long)Math.Pow(Length, length));
                length++;
            }
        }

        return result;
    }
}
