using System;
using System.Collections;
using Microsoft.FSharp.Core;
using XFUtils = Views.XamarinHelpers;

using M = Model.Navigation;

#nullable disable

namespace Views.ContentV
{
    /// <summary>
    /// When clicked, performs a content action.
    /// </summary>
    public abstract class ContentAction : IEquatable<ContentAction>, IStructuralEquatable
    {
        /// <summary>
        /// The casts below assume every instance is a Share or a Feedback. Any other subclass would
        /// throw InvalidCastException in the hash, equality and click code.
        /// </summary>
        internal ContentAction() { }

        /// <summary>
        /// Creates a share action
        /// </summary>
        public static ContentAction NewShare(M.NavPageRecord item) => new Share(item);

        /// <summary>
        /// Creates a feedback action
        /// </summary>
        public static ContentAction NewFeedback(M.NavPageRecord item) => new Feedback(item);

        /// <summary>
        /// Uses structured formatting, so the output lists the case and its item.
        /// </summary>
        public override string ToString() =>
            FSUtils.ToStr.anyToString(this);

        public int GetHashCode(IEqualityComparer comp) {
            // Share gets tag 0 and Feedback gets tag 1. The tag term below adds 0 for Share and
            // (1<<6)+(1>>2) = 64 for Feedback, so both kinds on the same item usually hash
            // differently.
            var tag = this is Feedback ? 1 : 0;
            var item = this is Share share ? share.item : ((Feedback)this).item;
            return -1640531527 + (item.GetHashCode(comp) + ((tag << 6) + (tag >> 2)));
        }

        /// <summary>
        /// Hashes with the F# generic equality comparer, so equal actions hash alike.
        /// </summary>
        public sealed override int GetHashCode() => GetHashCode(LanguagePrimitives.GenericEqualityComparer);

        public bool Equals(object obj, IEqualityComparer comp) {
            if (!(obj is ContentAction other)) return false;
            // The cast of other below relies on this check that both sides are the same kind.
            if ((this is Feedback) != (other is Feedback)) return false;
            if (this is Share share)
                return share.item.Equals(((Share)other).item, comp);
            return ((Feedback)this).item.Equals(((Feedback)other).item, comp);
        }

        /// <summary>
        /// Performs the action: shows the feedback form or shares a link to the page.
        /// </summary>
        public void Click(ServerComm.ServerComm sc, XFUtils.DisplayAlert displayAlert) {
            // Anything that is not a Feedback is treated as a Share.
            if (this is Feedback feedback) {
                Views.Feedback.FeedbackV.Show(Model.ApiMessage.FeedbackType.NewFromNavPageRecord(feedback.item), sc, displayAlert);
                return;
            }
            SharingContent.ShareContent.shareNavPageRecordAppLink(((Share)this).item);
        }

        public bool Equals(ContentAction obj) {
            // A null argument is never equal to an action.
            if (obj == null) return false;
            if ((this is Feedback) != (obj is Feedback)) return false;
            if (this is Share share)
                return share.item.Equals(((Share)obj).item);
            return ((Feedback)this).item.Equals(((Feedback)obj).item);
        }

        public sealed override bool Equals(object obj) => obj is ContentAction other && Equals(other);

        /// <summary>
        /// Share link to this page.
        /// </summary>
        /// <param name="item">Metadata about the page to share</param>
        public class Share : ContentAction
        {
            internal readonly M.NavPageRecord item;
            internal Share(M.NavPageRecord item) => this.item = item;
        }

        /// <summary>
        /// Feedback on the page.
        /// </summary>
        /// <param name="item">Metadata about the page to submit feedback on</param>
        public class Feedback : ContentAction
        {
            internal readonly M.NavPageRecord item;
            internal Feedback(M.NavPageRecord item) => this.item = item;
        }
    }
}
