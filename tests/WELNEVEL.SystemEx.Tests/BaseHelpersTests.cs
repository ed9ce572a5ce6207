/*
 * Checks the helper base classes. Disposable runs its cleanup once however often Dispose is
 * called, and StaticDestructorHelper raises Disposing without letting a handler's exception
 * escape. NotifyPropertyChanged and Property.GetPropertyName turn member-access lambdas into
 * names. RethrowWithNoStackTraceLoss keeps the original throw site in the stack trace.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Xunit;

namespace WELNEVEL.SystemEx.Tests
{
    public class BaseHelpersTests
    {
        private class CountingDisposable : Disposable
        {
            public int Count;

            /// <summary>
            /// Counts every call and does no cleanup, so Count shows how often the base reached
            /// this method.
            /// </summary>
            protected override void Dispose(bool disposing)
            {
                Count++;
            }
        }

        private class Person : NotifyPropertyChanged
        {
            private string _name;

            public string Name
            {
                get { return _name; }
                set { _name = value; OnPropertyChanged(() => Name); }
            }

            public Person Friend { get; set; }

            public int Age { get; set; }
        }

        [Fact]
        public void DisposingHelpers()
        {
            var disposable = new CountingDisposable();
            disposable.Dispose();
            disposable.Dispose();
            Assert.Equal(1, disposable.Count);
            Assert.True(disposable.IsDisposed);

            int raised = 0;
            var helper = new StaticDestructorHelper();
            // The handler throws, yet the test expects Dispose to return normally with the handler
            // run exactly once.
            helper.Disposing += (sender, e) => { raised++; throw new InvalidOperationException(); };
            helper.Dispose();
            Assert.Equal(1, raised);
        }

        [Fact]
        public void PropertyNames()
        {
            var names = new List<string>();
            var person = new Person { Friend = new Person() };
            person.PropertyChanged += (sender, e) => names.Add(e.PropertyName);
            person.Name = "Ann";
            Assert.Equal(new[] { "Name" }, names);

            // A captured local is named as written, so the closure path starts with "person". The
            // typed overload below starts after the lambda parameter instead.
            Assert.Equal("person.Friend.Name", Property.GetPropertyName(() => person.Friend.Name));
            Assert.Equal("Friend.Age", Property.GetPropertyName<Person>(p => p.Friend.Age));
            Assert.Equal("Age", person.GetPropertyName(p => p.Age));
            // A method call or a negation is not a member access, and Assert.Throws requires
            // exactly the base Exception type.
            Assert.Throws<Exception>(() => Property.GetPropertyName(() => person.ToString()));
            Assert.Throws<Exception>(() => Property.GetPropertyName(() => -person.Age));
        }

        /// <summary>
        /// Kept from inlining so that Fail stays its own stack frame and its name can be found in
        /// the trace.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void Fail()
        {
            throw new InvalidOperationException("fail");
        }

        [Fact]
        public void RethrowKeepsStackTrace()
        {
            var rethrown = Assert.Throws<InvalidOperationException>(() =>
            {
                try
                {
                    Fail();
                }
                catch (InvalidOperationException ex)
                {
                    ex.RethrowWithNoStackTraceLoss();
                }
            });
            Assert.Contains("Fail", rethrown.StackTrace);
            Assert.Contains("RethrowWithNoStackTraceLoss", rethrown.StackTrace);
        }
    }
}
