/*
 * Base for data components that expose text. Subclasses supply it through description(), and both
 * Description and ToString read it.
 */
using solnerex.core.data.composition;
using iron.component;

namespace iron.data {
    public abstract class DescriptionLookup : VersionedDataComponent {

        protected abstract string description();

        public string Description {
            get {
                return description();
            }
        }

        public override string ToString() {
            // A BasicDescription holding "Hello" prints "BasicDescription: Hello".
            return GetType().Name + ": " + Description;
        }
    }
}
