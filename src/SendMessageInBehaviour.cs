using UnityEngine;

/// <summary>
/// Animator state behaviour that sends a named message when its state is entered or exited. The
/// message goes to the Animator's object only, down to its children, or up to its parents, with or
/// without the string parameter.
/// </summary>
public class SendMessageInBehaviour : StateMachineBehaviour
{
    /// <summary>
    /// Unity stores enum fields as their integer values, so renumbering these would change what
    /// existing assets select.
    /// </summary>
    public enum MessageType
    {
        SameLevel = 0, Downward = 1, Upward = 2
    }

    public enum MessageParamType
    {
        None = 0, String = 1
    }

    public MessageType type;
    public MessageParamType paramType;

    public string param;

    public string messageOnEntering;
    public string messageOnExiting;

    void ChangeState(Animator animator, string message)
    {
        // A null or empty message name means that transition sends nothing.
        if (string.IsNullOrEmpty(message)) return;

        switch (type)
        {
            case MessageType.SameLevel:
                if (paramType == MessageParamType.None) animator.SendMessage(message);
                else animator.SendMessage(message, param);
                break;
            case MessageType.Downward:
                if (paramType == MessageParamType.None) animator.BroadcastMessage(message);
                else animator.BroadcastMessage(message, param);
                break;
            case MessageType.Upward:
                if (paramType == MessageParamType.None) animator.SendMessageUpwards(message);
                else animator.SendMessageUpwards(message, param);
                break;
        }
    }

	public override void OnStateEnter (Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
        ChangeState(animator, messageOnEntering);
    }

	public override void OnStateExit (Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
        ChangeState(animator, messageOnExiting);
	}
}
