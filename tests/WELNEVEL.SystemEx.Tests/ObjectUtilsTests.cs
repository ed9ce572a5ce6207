/*
 * Checks three ways ObjectUtils copies objects: XML serialization that can leave named members
 * out, serialization-based cloning that rejects a type without [Serializable], and
 * reflection-based deep copy. The reflection copy must reproduce nested objects, arrays,
 * base-class private fields, event subscribers and reference cycles. The nested types are the
 * fixtures: Item carries the attribute and Plain does not. Node builds on Counted with a child, a
 * parent back-reference, one- and two-dimensional arrays and an event.
 */
using System;
using WELNEVEL.SystemEx.Utils;
using Xunit;

namespace WELNEVEL.SystemEx.Tests
{
    public class ObjectUtilsTests
    {
        [Serializable]
        public class Item
        {
            public string Name;
            public double Amount;
            public string Secret;
        }

        public class Counted
        {
            /// <summary>
            /// Private and declared on the base class, so restoring Count on a copied Node requires
            /// the reflection copy to visit base-type fields as well as Node's own.
            /// </summary>
            private int _count;

            public int Count
            {
                get { return _count; }
                set { _count = value; }
            }
        }

        public class Node : Counted
        {
            public string Name;
            public Node Child;
            public Node Parent;
            public int[] Values;
            public int[,] Grid;
            /// <summary>
            /// The event's delegate is stored in a field, so a field-by-field copy carries the
            /// subscriber list across, and RaiseChanged on the copy reaches the original handler.
            /// </summary>
            public event EventHandler Changed;

            public void RaiseChanged()
            {
                Changed(this, EventArgs.Empty);
            }
        }

        public class Plain
        {
        }

        [Fact]
        public void XmlSerialization()
        {
            var item = new Item { Name = "a", Amount = 1.5, Secret = "s" };
            using (new CultureScope("fr-FR"))
            {
                // The exclusion list mixes a real member name with null and empty entries, which
                // the call has to accept. Under fr-FR the number is still written with a dot.
                string xml = ObjectUtils.SeralizeObjectToXML(item, typeof(Item), new[] { "Secret", null, "" });
                Assert.Contains("<Amount>1.5</Amount>", xml);
                Assert.DoesNotContain("Secret", xml);

                Item back = ObjectUtils.DeserializeXML<Item>(xml);
                Assert.Equal("a", back.Name);
                Assert.Equal(1.5, back.Amount);
                Assert.Null(back.Secret);
                // Without an exclusion list Secret survives the round trip, here read back through
                // the non-generic overload that returns object.
                Assert.Equal("s", ((Item)ObjectUtils.DeserializeXML(typeof(Item), ObjectUtils.SeralizeObjectToXML(item))).Secret);
                // Empty input yields null rather than an exception.
                Assert.Null(ObjectUtils.DeserializeXML<Item>(""));
            }

            // No member is excluded here, so the clone keeps Secret.
            Item clone = ObjectUtils.CloneByXmlSerialization(item);
            Assert.NotSame(item, clone);
            Assert.Equal("s", clone.Secret);
        }

        [Fact]
        public void CloneBySerialization()
        {
            var item = new Item { Name = "a", Amount = 2 };
            Item clone = ObjectUtils.CloneBySerialization(item);
            Assert.NotSame(item, clone);
            Assert.Equal("a", clone.Name);
            Assert.Equal(2, clone.Amount);
            Assert.Throws<ArgumentException>(() => ObjectUtils.CloneBySerialization(new Plain()));
        }

        [Fact]
        public void DeepCopyByReflection()
        {
            int raised = 0;
            var node = new Node { Name = "root", Child = new Node { Name = "child", Values = new[] { 1, 2 } } };
            node.Changed += (sender, e) => raised++;

            Node copy = ObjectUtils.DeepCopyByReflection(node);
            Assert.NotSame(node.Child, copy.Child);
            Assert.Equal("child", copy.Child.Name);
            Assert.NotSame(node.Child.Values, copy.Child.Values);
            Assert.Equal(new[] { 1, 2 }, copy.Child.Values);
            // raised goes from 0 to 1 only if the copy kept the lambda subscribed on the original
            // node.
            copy.RaiseChanged();
            Assert.Equal(1, raised);
            Assert.Throws<ArgumentNullException>(() => ObjectUtils.DeepCopyByReflection<Node>(null));

            // A private field of the base class, a two-dimensional array and a back-reference.
            node.Count = 3;
            node.Grid = new[,] { { 1, 2 }, { 3, 4 } };
            // Child.Parent now points back to the root, forming a cycle. The copy must map it to
            // the new root rather than to the original or recurse without end.
            node.Child.Parent = node;
            copy = ObjectUtils.DeepCopyByReflection(node);
            Assert.Equal(3, copy.Count);
            Assert.NotSame(node.Grid, copy.Grid);
            Assert.Equal(node.Grid, copy.Grid);
            // Each original object is copied once, so the back-reference lands on the copied root
            // itself.
            Assert.Same(copy, copy.Child.Parent);
        }
    }
}
