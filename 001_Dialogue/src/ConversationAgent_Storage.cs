using UnityEngine;
//! @cond INTERNAL
public class ConversationAgent_Storage
{

}
//! @endcond
