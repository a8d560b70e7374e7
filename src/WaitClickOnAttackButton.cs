/*
 * Completes on the next attack button click, listening from construction until Dispose removes the
 * handler.
 */
using SynoNix;

public class WaitClickOnAttackButton : Routine
{
    public WaitClickOnAttackButton()
    {
        HUDAttackButton.Get.OnAttackButtonClicked += OnAttackButtonClicked;
    }

    public override void Dispose()
    {
        HUDAttackButton.Get.OnAttackButtonClicked -= OnAttackButtonClicked;
    }

    private void OnAttackButtonClicked()
    {
        CallOnCompleted(true);
    }
}
