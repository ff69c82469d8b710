using UnityEngine;

public class Agent_Action {
}
