/*
 * Declares the dislike callbacks: a selection with an integer and a string, or a cancel.
 */
namespace ByteDance.Union {
    public interface IDislikeInteractionListener {

        void OnSelected(int var1, string var2);
        void OnCancel();
    }
}
