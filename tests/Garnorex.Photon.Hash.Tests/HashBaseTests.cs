/*
 * Tests HashBase through a minimal subclass that keeps one Int32 under byte key 0. They pin down
 * two contrasts: a failing constructor throws while SetValue returns false, and the warning form
 * of SetErrorMessage leaves the item valid. They also fix the null and ordering rules of
 * GetHashtable and both GetArray overloads.
 */
using System;
using System.Collections;
using System.Linq;
using Xunit;

namespace Garnorex.Photon.Hash.Tests
{
    /// <summary>
    /// テスト用の呼び出し側: キー0にInt32を持つ.
    /// </summary>
    public class Item : HashBase
    {
        public Item()
        {
        }

        public Item(Hashtable parameters) : base(parameters)
        {
        }

        public override byte Code { get { return 7; } }

        public Int32 Value { get; set; }

        public override bool SetValue(Hashtable parameters)
        {
            // The key must be the byte 0, because an int 0 key would not match and the value would
            // count as missing.
            if (!(parameters[(byte)0] is Int32))
            {
                SetErrorMessage("Value is missing");
                return false;
            }

            Value = (Int32)parameters[(byte)0];
            if (Value < 0)
            {
                // With the true flag the message is recorded but the item is not invalidated, as
                // the test expects IsValid to stay true.
                SetErrorMessage(true, "Value is negative");
            }

            return true;
        }

        public override Hashtable GetValue()
        {
            return new Hashtable { { (byte)0, Value } };
        }
    }

    public class HashBaseTests
    {
        [Fact]
        public void ConstructorSetsGoodValuesAndThrowsOnBadOnes()
        {
            Item item = new Item(new Hashtable { { (byte)0, 5 } });
            Assert.True(item.IsValid);
            Assert.Equal(5, item.Value);

            // The message ends in this class's Code, 7.
            Exception error = Assert.Throws<Exception>(() => new Item(new Hashtable()));
            Assert.Equal("HashBase SetValueErr:7", error.Message);
        }

        [Fact]
        public void SetValueReportsBadValuesWithoutThrowing()
        {
            Item item = new Item();
            // A fresh item reports an empty string, not null.
            Assert.Equal(string.Empty, item.GetErrorMessage());
            Assert.False(item.SetValue(new Hashtable()));
            Assert.False(item.IsValid);
            Assert.Equal("Value is missing", item.GetErrorMessage());

            Item warned = new Item(new Hashtable { { (byte)0, -1 } });
            Assert.True(warned.IsValid);
            Assert.Equal("Value is negative", warned.GetErrorMessage());
        }

        [Fact]
        public void GetHashtableKeysItemsInArrayOrder()
        {
            Hashtable table = HashBase.GetHashtable(new Item[] { new Item { Value = 1 }, new Item { Value = 2 } });
            Assert.Equal(2, table.Count);
            Assert.Equal(1, ((Hashtable)table[0])[(byte)0]);
            Assert.Equal(2, ((Hashtable)table[1])[(byte)0]);
            // A null array gives null, not an empty table.
            Assert.Null(HashBase.GetHashtable<Item>(null));
        }

        [Fact]
        public void GetArrayFillsOneItemPerHashtable()
        {
            Hashtable table = new Hashtable
            {
                { 0, new Hashtable { { (byte)0, 1 } } },
                { 1, new Hashtable { { (byte)0, 2 } } },
                { 2, new Hashtable() },
            };
            Item[] items = HashBase.GetArray<Item>(table);
            Assert.Equal(new[] { 1, 2, 0 }, items.Select(i => i.Value));
            // The empty third table fails SetValue, yet GetArray still adds that item, left at
            // Value 0 and invalid, rather than throwing.
            Assert.Single(items, i => !i.IsValid);
            Assert.Null(HashBase.GetArray<Item>((Hashtable)null));
            // An empty table gives null rather than an empty array.
            Assert.Null(HashBase.GetArray<Item>(new Hashtable()));
        }

        [Fact]
        public void GetArrayOfOneItem()
        {
            Item item = new Item();
            // The single item is wrapped as it is, not copied.
            Assert.Same(item, Assert.Single(HashBase.GetArray(item)));
            // The casts choose between the single-item overload and the Hashtable overload.
            Assert.Null(HashBase.GetArray((Item)null));
        }
    }
}
