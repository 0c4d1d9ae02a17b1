/*
 * Builds a nested item from a byte-keyed Hashtable, prints it, converts it back with GetValue and
 * rebuilds it. Main then tries the static array helpers and the two ways a bad table is reported:
 * a constructor exception, or SetValue returning false. Last, it reads the attributes on Item's
 * properties through reflection.
 */
using System;
using System.Collections;
using System.Reflection;

namespace Garnorex.Photon.Hash.Example
{
    /// <summary>
    /// 呼び出し側の例: 中に品物を入れられる品物.
    /// </summary>
    public class Item : HashBase
    {
        /// <summary>
        /// Keys are byte constants, and a boxed byte never equals a boxed int in a Hashtable, so
        /// entries must be keyed with these constants.
        /// </summary>
        public const byte IdKey = 0;
        public const byte CountKey = 1;
        public const byte ContentsKey = 2;
        /// <summary>
        /// Must match the Default on Count's attribute, because SetValue applies this constant
        /// directly.
        /// </summary>
        public const Int32 DefaultCount = 1;

        public Item()
        {
        }

        public Item(Hashtable parameters) : base(parameters)
        {
        }

        public override byte Code { get { return 10; } }

        [HashParameter(Code = IdKey)]
        public Int32 Id { get; set; }

        [HashParameter(Code = CountKey, Default = DefaultCount, IsOptional = true)]
        public Int32 Count { get; set; }

        [HashClass(Code = ContentsKey, IsOptional = true)]
        public Item[] Contents { get; set; }

        public override bool SetValue(Hashtable parameters)
        {
            // Also false when the key is absent, since the Hashtable indexer then gives null.
            if (!(parameters[IdKey] is Int32))
            {
                SetErrorMessage("Id is missing");
                return false;
            }

            Id = (Int32)parameters[IdKey];
            // A present Count must be an Int32, or the cast throws.
            Count = parameters.ContainsKey(CountKey) ? (Int32)parameters[CountKey] : DefaultCount;
            // When the key is absent, as gives null, so Contents stays null rather than becoming
            // an empty array.
            Contents = GetArray<Item>(parameters[ContentsKey] as Hashtable);
            return true;
        }

        public override Hashtable GetValue()
        {
            Hashtable value = new Hashtable { { IdKey, Id }, { CountKey, Count } };
            // Leaving the key out for null Contents lets a rebuilt item come back with null again.
            if (null != Contents)
            {
                value.Add(ContentsKey, GetHashtable(Contents));
            }

            return value;
        }

        public override string ToString()
        {
            // Join calls ToString on each child, so nesting prints recursively; the bag below
            // prints Id 10 x1 [Id 11 x1, Id 12 x5].
            string contents = null == Contents ? "" : " [" + string.Join(", ", Contents) + "]";
            return "Id " + Id + " x" + Count + contents;
        }
    }

    public static class Program
    {
        public static void Main()
        {
            // Outer int keys 0 and 1 give the array order; the first entry has no Count and takes
            // the default 1.
            Hashtable contents = new Hashtable
            {
                { 0, new Hashtable { { Item.IdKey, 11 } } },
                { 1, new Hashtable { { Item.IdKey, 12 }, { Item.CountKey, 5 } } },
            };
            Item bag = new Item(new Hashtable { { Item.IdKey, 10 }, { Item.ContentsKey, contents } });
            Console.WriteLine("constructor: " + bag + ", IsValid " + bag.IsValid);
            Console.WriteLine("GetValue, then the constructor again: " + new Item(bag.GetValue()));

            Hashtable table = HashBase.GetHashtable(bag.Contents);
            // GetHashtable keys entries by int index, so the int i finds them.
            for (Int32 i = 0; i < table.Count; i++)
            {
                Console.WriteLine("GetHashtable: key " + i + " -> " + new Item((Hashtable)table[i]));
            }

            Console.WriteLine("GetArray of the Hashtable: " + string.Join(", ", HashBase.GetArray<Item>(table)));
            Console.WriteLine("GetArray of one item: " + HashBase.GetArray(bag).Length + " item");

            try
            {
                // With no Id, SetValue fails and the constructor throws.
                new Item(new Hashtable { { Item.CountKey, 2 } });
            }
            catch (Exception e)
            {
                Console.WriteLine("bad Hashtable in the constructor: " + e.Message);
            }

            Item reported = new Item();
            // No exception here; the failure shows only in the return value, IsValid and the
            // message.
            bool ok = reported.SetValue(new Hashtable());
            Console.WriteLine("bad Hashtable in SetValue: " + ok + ", IsValid " + reported.IsValid + ", \"" + reported.GetErrorMessage() + "\"");

            Console.WriteLine("getCacheTypeName: " + HashBase.getCacheTypeName() + ", getRefSize: " + HashBase.getRefSize());

            foreach (PropertyInfo property in typeof(Item).GetProperties())
            {
                HashParameterAttribute parameter = property.GetCustomAttribute<HashParameterAttribute>();
                if (null != parameter)
                {
                    Console.WriteLine(property.Name + ": HashParameter Code " + parameter.Code + ", IsOptional " + parameter.IsOptional + ", Default " + parameter.Default);
                }

                HashClassAttribute hashClass = property.GetCustomAttribute<HashClassAttribute>();
                if (null != hashClass)
                {
                    Console.WriteLine(property.Name + ": HashClass Code " + hashClass.Code + ", IsOptional " + hashClass.IsOptional);
                }
            }
        }
    }
}
