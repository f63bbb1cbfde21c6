namespace SyreDor.ViewModels
{
    /// <summary>
    /// Parameter of a command executed from a view event: the control, its event arguments and
    /// the command parameter.
    /// </summary>
    public class SCommandArgs
    {
        public SCommandArgs(object sender, object eventArgs, object commandParameter)
        {
            Sender = sender;
            EventArgs = eventArgs;
            CommandParameter = commandParameter;
        }

        public object Sender { get; private set; }
        public object EventArgs { get; private set; }
        public object CommandParameter { get; private set; }
    }
}
