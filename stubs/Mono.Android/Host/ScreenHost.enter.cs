// Stand-in for the soft keyboard's action key: `enter ID` on a text field (or a view holding one, such as a SearchView) sends the field's IME action.
using System.Linq;
using Android.Views.InputMethods;
using Android.Widget;

namespace Host
{
    public static partial class ScreenHost
    {
        /// <summary>
        /// The keyboard's action key on the text field: its EditorAction with the field's ImeOptions action. With none set,
        /// Android's keyboard shows Next when a text field follows on the screen, else Done. Null when done, else what went wrong.
        /// </summary>
        public static string Enter(string id) => UiThread.Invoke(() =>
        {
            var view = Find(id);
            var field = Walk(view).OfType<EditText>().FirstOrDefault() ?? throw new CommandException("enter " + id + ": not a text field");
            if (!field.Enabled)
            {
                return "enter " + id + ": disabled";
            }
            field.RequestFocus();
            var action = field.ImeOptions;
            if (action == ImeAction.Unspecified)
            {
                action = ShownViews().SkipWhile(v => v != field).Skip(1).OfType<EditText>().Any(v => v.Enabled) ? ImeAction.Next : ImeAction.Done;
            }
            field.OnEditorAction(action);
            return null;
        });
    }
}
