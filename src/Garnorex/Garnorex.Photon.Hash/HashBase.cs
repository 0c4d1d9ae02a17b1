using System;
using System.Collections.Generic;
using System.Collections;


namespace Garnorex.Photon.Hash
{
    /// <summary>
    /// Operationのパラメータ属性.
    /// </summary>
    /// Example:
    /// [HashParameter(Code = RequestKey.Key.IS_FIELD, Default = 0, IsOptional = true)]
    /// public Byte? Mode { get; set; } // 0:man / 1:nothing / 2:woman
    [System.AttributeUsage(System.AttributeTargets.Property)]
    public class HashParameterAttribute : System.Attribute
    {
        /// <summary>送受信クラスのキー.</summary>
        public byte Code { get; set; }
        /// <summary>任意パラメータかどうか.</summary>
        public bool IsOptional { get; set; }
        /// <summary>任意パラメータ時のデフォルト設定値.</summary>
        public Int32 Default { get; set; }
    }

    

    /// <summary>
    /// Operationのパラメータ属性.
    /// </summary>
    /// Example:
    /// [HashParameter(Code = RequestKey.Key.IS_FIELD, Default = 0, IsOptional = true)]
    /// public Byte? Mode { get; set; } // 0:man / 1:nothing / 2:woman
    [System.AttributeUsage(System.AttributeTargets.Property)]
    public class HashClassAttribute : System.Attribute
    {
        /// <summary>送受信クラスのキー.</summary>
        public byte Code { get; set; }
        /// <summary>任意パラメータかどうか.</summary>
        public bool IsOptional { get; set; }


    }

    /// <summary>
    /// HashBase.
    /// </summary>
    public abstract class HashBase
    {

        /// <summary>エラーメッセージ.</summary>
        private string errorMessage;

        /// <summary>
        /// Keyを返却用抽象プロパティ.
        /// </summary>
        abstract public byte Code { get; }

        /// <summary>
        /// 値をセットする.
        /// </summary>
        /// <param name="parameters">パラメータ.</param>
        /// <returns>OK:true / NG:false.</returns>
        abstract public bool SetValue(Hashtable parameters);

        /// <summary>
        /// Hashtable型の値を返却する.
        /// </summary>
        /// <returns>返却Hashtable型.</returns>
        abstract public Hashtable GetValue();

        
        public static string getCacheTypeName()
        {
            return "None";
        }   

        public static Int32 getRefSize()
        {
            return 0;
        }

        
 
        /// <summary>
        ///  コンストラクタ.
        /// </summary>
        public HashBase()
        {
            // This parameterless constructor satisfies the new() constraint that GetArray uses to
            // build elements.
            IsValid = true;
        }

        /// <summary>
        ///  コンストラクタ.
        /// </summary>
        /// <param name="parameters">パラメータ.</param>
        public HashBase(Hashtable parameters)
        {
            // 初回セットはTrue
            IsValid = true;
            // SetValue is virtual and runs here before any derived constructor body, so derived
            // fields set there can overwrite what SetValue stored. Its return value is ignored;
            // only IsValid, changed through SetErrorMessage, decides the throw.
            SetValue(parameters);
            if (!IsValid)
            {
                throw new Exception("HashBase SetValueErr:" + Code);
            }
        }

        /// <summary>
        /// 値が有効かどうか.
        /// </summary>
        /// <value>
        /// <c>true</c> if IsValid; otherwise, <c>false</c>.
        /// </value>
        public bool IsValid { get; protected set; }


        /// <summary>
        /// 値が有効であり、有効メッセージが無いなら使用する.
        /// </summary>
        /// <param name="errorMessage">エラーメッセージ.</param>
        protected void SetErrorMessage(string errorMessage)
        {
            // This overload always marks the value invalid.
            SetErrorMessage(false, errorMessage);
        }
        
        /// <summary>
        /// 値を無効にする.
        /// </summary>
        /// <param name="valid">true:有効なメッセージ/false:エラー.</param>
        /// <param name="errorMessage">エラーメッセージ.</param>
        protected void SetErrorMessage(bool valid, string errorMessage)
        {
            // Passing true sets IsValid back to true.
            this.IsValid = valid;
            this.errorMessage = errorMessage;
        }

        /// <summary>
        /// エラーメッセージを返却する.
        /// </summary>
        /// <returns>エラーメッセージ.</returns>
        public string GetErrorMessage()
        {
            // Never returns null.
            if (null == this.errorMessage)
            {
                return string.Empty;
            }

            return this.errorMessage;
        }

        /// <summary>
        /// HashBaseの配列を作成する.
        /// </summary>
        /// <typeparam name="T">HashBaseの派生クラス.</typeparam>
        /// <param name="item">リストの要素に加えるHashBase.</param>
        /// <returns>HashBaseの配列.</returns>
        public static T[] GetArray<T>(T item) where T : HashBase, new()
        {
            // A null item gives null, not an array holding null.
            if (null == item)
            {
                return null;
            }

            return new T[] { item };
        }


        /// <summary>
        /// HashBaseの配列を作成する.
        /// </summary>
        /// <typeparam name="T">HashBaseの派生クラス.</typeparam>
        /// <param name="hashTable">変換元のHashtable.</param>
        /// <returns>HashBaseの配列.</returns>
        public static T[] GetArray<T>(Hashtable hashTable) where T : HashBase, new()
        {
            // Both null and an empty table give null, not an empty array.
            if (null == hashTable)
            {
                return null;
            }

            if (0 == hashTable.Count)
            {
                return null;
            }

            List<T> resultArray = new List<T>();

            // キーのint型値ではなくて、Valueのhashtableが欲しい
            ArrayList keys = new ArrayList(hashTable.Keys);
            // Sorting keeps the array in key order, e.g. keys {2,0,1} give elements 0,1,2. Sort
            // throws if the keys are not mutually comparable, such as int mixed with string.
            keys.Sort();
            foreach (object key in keys)
            {
                // Each value must be a Hashtable, or the cast throws. A null value reaches
                // SetValue as null.
                Hashtable ht = (Hashtable)hashTable[key];
                T t = new T();
                // Each item is added whatever SetValue returns or IsValid becomes.
                t.SetValue(ht);
                resultArray.Add(t);
            }

            return resultArray.ToArray();
        }

        /// <summary>
        /// 配列のHashtableに変換する.
        /// ※ユニークなキーは発行しない.（登録順の0〜）
        /// </summary>
        /// <typeparam name="T">配列の要素.</typeparam>
        /// <param name="array">配列.</param>
        /// <returns>変換されたHashtable.</returns>
        public static Hashtable GetHashtable<T>(T[] array) where T : HashBase
        {
            if (null == array)
            {
                return null;
            }

            Int32 cnt = 0;

            Hashtable hashtable = new Hashtable();

            foreach (T t in array)
            {
                // Keys are boxed Int32 0..n-1 in array order, e.g. 3 elements give keys 0,1,2,
                // which GetArray sorts back into the same order. A null element throws here.
                hashtable.Add(cnt++, t.GetValue());
            }

            return hashtable;
        }
    }
}
