/*
 * Wraps an int code and a list of messages so a method can end with return 0, return -1 or return
 * "message" and let the implicit conversions build the object. Callers read it back as an int (the
 * code), a string (the first message) or a bool (a success test). ToString goes through the string
 * conversion. Every constructor adds one message, so a newly constructed result always holds
 * exactly one entry.
 */
using System.Collections.Generic;

namespace Com.Bc.Lib {
    /// <summary>
    /// メソッドで処理してエラーメッセージを返却するための戻り値型
    /// エラーハンドリングを極力単純化するため、以下の配慮を行っています。
    /// 1.[return 0][return -1]を使用して、それぞれを 0 or -1 で出力値を持つように仕様
    ///   出力する値をint型表現を基準に、暗黙的な型変換仕組み[implicit operator]によって
    ///   変換されるように実装しています。
    /// 2.エラーメッセージも暗黙な型変換で実装しているため、[return "string..."]で
    ///   一行で記述出来るように配慮しています。
    /// 3.暗黙的な型変換が処理さるきっかけは、[if(MethodResult.Execute())]
    ///   になることで規定されていますが、
    ///   計算式や代入式で処理をする場合、例えば、[if(true == ドアを閉める())] の様な場合は、
    ///   [if (true == (int) ドアを閉める())]とするか、
    ///   [intVal = ドアを閉める()]の様な式を取るようにして処理を規定します。
    ///   C#の処理系は、[if(方法() > 0)]の様な式を実行させるために、
    ///   方法()の[戻り値型が何らかの型を定義]して、戻り値型と定数を比較し、
    ///   戻り値型を演算対象としているために、
    ///   その時暗黙的な型変換できる表現であれば、任意の式を記述出来る仕様になっています。
    ///   しかしながら、式を表現するリレーションの一方に関数の戻り値が置かれた時は、
    ///   どちらの演算対象の値を暗黙的に変換するか曖昧となりますから、
    ///   どちらかが型を間接表現[(int) でintに変換など]するか、変換が必要ない式にして
    ///   呼び出し側の式を整理するか、することで曖昧さを解消するしかないのです。
    /// </summary>
    public class MethodMultiResult {
        /// <summary>
        /// [static]関数の戻り値型を[0]として定義することを表します。
        /// このようにして定義した値は基本的に変更されることはありません。
        /// [const]は定数式になって、プログラマーが意図しない定義の変更が発生して、
        /// 原因含め特定に多大な時間を要します。
        /// [readonly]は、変更可能な識別子をシミュレートしますので
        /// 同じ様な問題が発生して扱い難いです。
        /// このようなわけで、static[静的変数]を使って初期化処理を行って
        /// プログラムではこの変数だけを使って定数を表現し、
        /// 他人様に問題が発生しないように仕様として取り扱うように配慮します。
        /// </summary>
        public static int SUCCESS_CODE = 0;

        /// <summary>
        /// [static]関数の戻り値型を[-1]として定義することを表します。
        /// このようにして定義した値は基本的に変更されることはありません。
        /// [const]は定数式になって、プログラマーが意図しない定義の変更が発生して、
        /// 原因含め特定に多大な時間を要します。
        /// [readonly]は、変更可能な識別子をシミュレートしますので
        /// 同じような問題が発生して扱い難いです。
        /// このようなわけで、[static]静的変数を使って初期化処理を行って
        /// プログラムではこの変数だけを使って定数を表現し、
        /// 他人様に問題が発生しないように仕様として取り扱うように配慮します。
        /// </summary>
        public static int FAIL_CODE = -1;

        /// <summary>
        /// 戻り値型をエラーコード[int型]で暗黙的な型変換することができます。
        /// </summary>
        private int m_errorCode;
        /// <summary>
        /// Only the constructors set it here; the int and bool conversions read it.
        /// </summary>
        public int ErrorCode
        {   get { return m_errorCode;  }
            set { m_errorCode = value; }
        }

        /// <summary>
        /// エラーコードの文字列。
        /// </summary>
        public List<string> ErrorMessage = new List<string>();

        /// <summary>
        /// Sets code 0 with one empty message, so ErrorMessage.Count is 1 and GetFirstErrorMessage
        /// returns an empty string.
        /// </summary>
        public MethodMultiResult()
        {
            ErrorCode = 0;
            AddErrorMessage("");
        }
        /// <summary>
        /// The message is stored as given, null included, so the first message and the string
        /// conversion can yield null.
        /// </summary>
        public MethodMultiResult(int errorCode, string errorString)
        {
            this.ErrorCode = errorCode;
            AddErrorMessage(errorString);
        }

        /// <summary>
        /// Messages keep insertion order. Only the first is exposed by the conversions and
        /// ToString; later ones are reachable only through the public list.
        /// </summary>
        public void  AddErrorMessage(string errorMessage)
        {
            ErrorMessage.Add(errorMessage);
        }

        /// <summary>
        /// ErrorMessage is a public field that callers can clear, so an empty list yields an empty
        /// string instead of throwing.
        /// </summary>
        public string  GetFirstErrorMessage() 
        {
            if (ErrorMessage.Count > 0)
                return ErrorMessage[0];
            return "";
        }

        /// <summary>
        /// [return]にint型を記述した時の戻り値を
        /// MethodResultクラスが変換できるように宣言。
        /// </summary>
        /// <param name="intValue"></param>
        /// <returns></returns>
        public static implicit operator MethodMultiResult(int intValue) {
            // Any int becomes the code, and the message is always Success: return 0 yields
            // ErrorCode 0 with first message Success.
            return new MethodMultiResult(intValue, "Success");
        }

        /// <summary>
        /// [return]にstring型を記述した時の戻り値を
        /// MethodResultクラスが変換できるように宣言。
        /// </summary>
        /// <param name="stringValue"></param>
        /// <returns></returns>
        public static implicit operator MethodMultiResult(string stringValue) {
            // Any string becomes a failure: return "not found" yields ErrorCode FAIL_CODE, -1 as
            // initialized, with first message not found.
            return new MethodMultiResult(MethodMultiResult.FAIL_CODE, stringValue);
        }

        /// <summary>
        /// 代入[=]演算子で、式の右側にあるMethodResultタイプの識別子を
        /// int型に変換できるように実装します。
        /// </summary>
        /// <param name="result"></param>
        /// <returns></returns>
        public static implicit operator int(MethodMultiResult result) {
            // Assigning a result to an int keeps only the code and drops every message.
            return result.ErrorCode;
        }
        /// <summary>
        /// 代入[=]演算子で、式の右側にあるMethodResultタイプの識別子を
        /// string型に変換できるように実装します。
        /// </summary>
        /// <param name="result"></param>
        /// <returns></returns>
        public static implicit operator string(MethodMultiResult result) {
            // Returns the first message only; later messages are lost in this conversion.
            return result.GetFirstErrorMessage();
        }

        /// <summary>
        /// 代入[=]演算子で、式の右側にあるMethodResultタイプの識別子を
        /// bool型に変換できるように実装します。
        /// </summary>
        /// <param name="result"></param>
        /// <returns></returns>
        public static implicit operator bool(MethodMultiResult result) {
            // Lets a call stand alone in an if condition. The result is true only when ErrorCode
            // equals MethodResult.SUCCESS_CODE, regardless of the messages.
            return result.ErrorCode == MethodResult.SUCCESS_CODE;
        }

        /// <summary>
        /// 出力時に最初のエラーメッセージを戻す。
        /// 主にデバグで使用してすることを想定。
        /// </summary>
        /// <returns></returns>
        public override string ToString() {
            // The cast runs the string conversion, so this returns the first message, or an empty
            // string when the list is empty.
            return (string)this;
        }
    }
}
