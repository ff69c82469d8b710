using UnityEngine;
//! @cond INTERNAL
public class ConversationAgent_GUI
{

}
//! @endcond
