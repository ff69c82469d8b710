using UnityEngine;

public class Agent_Animation {
}
