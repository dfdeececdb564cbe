using System.Threading.Tasks;
using Android.App;
using com.dbeattie;
using Cydara.Mobile.IOC;
using Cydara.Mobile.Mvvm.Dialogs;
using Xamarin.Forms.Platform.Android;
using Xunit;
using Color = Xamarin.Forms.Color;

namespace Cydara.Mobile.Mvvm.Tests
{
    public class DialogTests
    {
        private readonly IDialogs dialogs;

        public DialogTests()
        {
            AndroidApp.Start<FirstPageModel>();
            this.dialogs = CydaraIOC.Container.Resolve<IDialogs>();
        }

        /// <summary>
        /// The cast fails if the dialog shown last is not an AlertDialog, so use ProgressDialog
        /// reads for Loading and ShowLoading.
        /// </summary>
        private static AlertDialog Shown => (AlertDialog)Dialog.Last;

        [Fact]
        public async Task ActionSheetAsync_ReturnsTheTappedRowOrButton()
        {
            // The title comes first and the last strings become list rows; "Delete" is tapped
            // below as a button, so it is not among the rows, and the sheet ignores Back.
            var choice = this.dialogs.ActionSheetAsync("Share", "Cancel", "Delete", "Mail", "Print");
            Assert.Equal("Share", Shown.TitleText);
            Assert.Equal(new[] { "Mail", "Print" }, Shown.Items);
            Assert.False(Shown.Cancelable);
            // Row index 1 maps back to the second row's text, so the task yields "Print".
            Shown.TapItem(1);
            Assert.Equal("Print", await choice);

            choice = this.dialogs.ActionSheetAsync("Share", "Cancel", "Delete", "Mail");
            Shown.TapButton("Delete");
            Assert.Equal("Delete", await choice);
        }

        [Fact]
        public async Task AlertAsyncAndConfirmAsync_CompleteWithTheTappedButton()
        {
            var alert = this.dialogs.AlertAsync("Saved", "Notes");
            Assert.Equal("Saved", Shown.Message);
            Assert.False(alert.IsCompleted);
            Shown.TapButton("Ok");
            Assert.True(alert.IsCompleted);

            // With only a message, the confirm gets "Ok" and "Cancel" buttons, which answer true
            // and false.
            var confirm = this.dialogs.ConfirmAsync("Delete it?");
            Shown.TapButton("Ok");
            Assert.True(await confirm);

            confirm = this.dialogs.ConfirmAsync("Delete it?");
            Shown.TapButton("Cancel");
            Assert.False(await confirm);
        }

        [Fact]
        public void Loading_ShowsTitleAndPercentage_AndCancelRunsTheAction()
        {
            var cancelled = false;
            var progress = this.dialogs.Loading("Saving", () => cancelled = true, null, true);
            var shown = (ProgressDialog)Dialog.Last;
            // Setting PercentComplete after the dialog shows updates ProgressDialog.Progress at
            // once, as the 40 below shows.
            progress.PercentComplete = 40;

            Assert.Equal("Saving", shown.Message);
            Assert.Equal(40, shown.Progress);
            Assert.True(shown.IsShowing);
            // Back cancels here because a cancel action was given; the cancel runs that action and
            // leaves progress not showing.
            shown.PressBack();
            Assert.True(cancelled);
            Assert.False(progress.IsShowing);
        }

        [Fact]
        public void ShowLoadingThenHideLoading_ShowsOneDialogAndHidesIt()
        {
            this.dialogs.ShowLoading("Wait");
            var shown = (ProgressDialog)Dialog.Last;
            // A second ShowLoading while one shows reuses the same dialog instead of showing
            // another, which Assert.Same checks.
            this.dialogs.ShowLoading("Wait");

            Assert.Same(shown, Dialog.Last);
            Assert.Equal("Wait", shown.Message);
            Assert.True(shown.IsShowing);
            Assert.False(shown.Cancelable);
            this.dialogs.HideLoading();
            Assert.False(shown.IsShowing);
        }

        [Fact]
        public void Loading_WithNoCancelAction_IsNotCancelable()
        {
            var progress = this.dialogs.Loading("Saving", null, null, true);

            Dialog.Last.PressBack();

            Assert.True(progress.IsShowing);
            // Closes the dialog that Back left showing.
            progress.Hide();
        }

        [Fact]
        public void Toasts_UseTheConfiguredColours_AndMoreOpensTheDescription()
        {
            var config = AndroidApp.Navigation.ToastConfig;

            this.dialogs.SuccessToast("Saved", "Three notes were saved");
            var toast = SnackbarManager.Last;
            Assert.Equal("Saved", toast.Message);
            // The snack bar stores Android colours, so the expected colours go through ToAndroid;
            // the text is white.
            Assert.Equal(config.SuccessColor.ToAndroid(), toast.BackgroundColor);
            Assert.Equal(Color.White.ToAndroid(), toast.MessageColor);
            // The description differs from the message, so the toast gets a MORE action whose tap
            // opens an alert with the message as title and the description as body.
            Assert.Equal("MORE", toast.Label);
            toast.TapAction();
            Assert.Equal("Three notes were saved", Shown.Message);
            Assert.Equal("Saved", Shown.TitleText);
            // Closes that alert before the next toasts.
            Shown.TapButton("Ok");

            this.dialogs.WarnToast("Warn");
            Assert.Equal(config.WarningColor.ToAndroid(), SnackbarManager.Last.BackgroundColor);
            this.dialogs.ErrorToast("Error");
            Assert.Equal(config.ErrorColor.ToAndroid(), SnackbarManager.Last.BackgroundColor);
            this.dialogs.InfoToast("Info");
            Assert.Equal(config.InfoColor.ToAndroid(), SnackbarManager.Last.BackgroundColor);
        }

        /// <summary>
        /// An empty description, or one equal to the message, adds nothing, so no action label is
        /// set.
        /// </summary>
        [Theory]
        [InlineData("")]
        [InlineData("Saved")]
        public void Toast_WhoseDescriptionAddsNothing_OffersNoMore(string description)
        {
            this.dialogs.InfoToast("Saved", description);

            Assert.Null(SnackbarManager.Last.Label);
        }

        [Fact]
        public void SnackBar_ActionRunsTheCallback()
        {
            var undone = false;

            // The first colour is the background and the third colours the action label, as the
            // asserts show; the second is not checked here.
            this.dialogs.SnackBar("Deleted", "UNDO", Color.Black, Color.White, Color.Yellow, () => undone = true);
            var bar = SnackbarManager.Last;

            Assert.Equal("UNDO", bar.Label);
            Assert.Equal(Color.Yellow.ToAndroid(), bar.LabelColor);
            Assert.Equal(Color.Black.ToAndroid(), bar.BackgroundColor);
            bar.TapAction();
            Assert.True(undone);
        }
    }
}
