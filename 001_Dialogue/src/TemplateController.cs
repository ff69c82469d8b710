/*
 * Maps TemplateID values to child AgentTemplate components and RigID values to RigInformation
 * components, after loading the controller from a Resources asset on first access. While the
 * static refresh flag is set, get rebuilds both tables. The lookup methods return the default
 * template or rig for None, and also for unknown IDs, in which case they log an error. Validate
 * walks each registered template's model and logs models without a mesh and mesh bounds containing
 * NaN.
 */
using System.Collections.Generic;

using UnityEngine;

public class TemplateController : MonoBehaviour {
	private static TemplateController instance;
	/// <summary>
	/// Nothing in this class sets refresh back to false, so after the first load each get call
	/// rebuilds both dictionaries.
	/// </summary>
	public static bool refresh = false;

	public AgentTemplate defaultTemplate;
	public RigInformation defaultRigInformation;

	private Dictionary<TemplateID, AgentTemplate> templates;
	private Dictionary<RigID, RigInformation> rigs;

	public static TemplateController get {
		get {
			if (instance == null) {
				instance = Resources.Load("Standard/EditMode/TemplateController", typeof(TemplateController)) as TemplateController;
				refresh = true;
			}
			if (refresh) {
				instance.Init();
			}
			return instance;
		}
	}

	private void Init() {
		templates = new Dictionary<TemplateID, AgentTemplate>();
		
		AgentTemplate agentTemplate;
		foreach (AgentTemplate component in GetComponentsInChildren(typeof(AgentTemplate), true)) {
			agentTemplate = component;
			// None entries are skipped because GetTemplate answers None with defaultTemplate; for
			// a duplicate ID the first component is kept and a warning is logged.
			if (agentTemplate.templateID != TemplateID.None) {
				if (templates.ContainsKey(agentTemplate.templateID)) {
					Debug.LogWarning(agentTemplate.templateID + " exists more than once in TemplateController!", this);
				} else {
					templates.Add(agentTemplate.templateID, agentTemplate);
				}
			}
		}
		
		rigs = new Dictionary<RigID, RigInformation>();
		
		RigInformation rig;
		// Rigs are read only from this object, not from its children, and a repeated rigID makes
		// Dictionary.Add throw.
		foreach (RigInformation r in GetComponents(typeof(RigInformation))) {
			rig = r;
			if (rig.rigID != RigID.NONE) {
				rigs.Add(rig.rigID, rig);
			}
		}
	}
	
	public AgentTemplate GetTemplate(TemplateID id) {
		if (id == TemplateID.None) {
			return defaultTemplate;
		}
		// A key whose component has been destroyed compares equal to null and also falls back to
		// defaultTemplate.
		if (templates.ContainsKey(id) && templates[id] != null) {
			return templates[id];
		} else {
			Debug.LogError("This templateID (" + id + ") isn't associated with an AgentTemplate", this);
			return defaultTemplate;
		}
	}

	public RigInformation GetRigInformation(RigID id) {
		if (id == RigID.NONE) {
			return defaultRigInformation;
		}
		if (rigs.ContainsKey(id)) {
			return rigs[id];
		} else {
			Debug.LogError("This rigID (" + id + ") isn't associated with an RigInformation", this);
			return defaultRigInformation;
		}
	}
	
	public void Validate() {
		AgentTemplate agentTemplate;
		foreach (KeyValuePair<TemplateID, AgentTemplate> template in templates) {
			agentTemplate = template.Value;
			if (agentTemplate.model == null) {
				Debug.LogError(string.Format("[ID: {0}]: No model found in template", template.Key));
				continue;
			}
			MeshFilter child;
			// Each filter is checked on its own; continue skips only the remaining checks for that
			// filter, so one template can log several errors.
			foreach(MeshFilter filter in agentTemplate.model.GetComponentsInChildren(typeof(MeshFilter), true)) {
				child = filter;
				if(child.sharedMesh == null) {
					Debug.LogError(string.Format("[ID: {0}, model: {1}]: No mesh found in filter on {2}", template.Key, agentTemplate.model.name, child.name));
					continue;
				}
				if (float.IsNaN(child.sharedMesh.bounds.center.x) ||
				    float.IsNaN(child.sharedMesh.bounds.center.y) ||
				    float.IsNaN(child.sharedMesh.bounds.center.z)) {
					Debug.LogError(string.Format("[ID: {0}, model: {1}]: The center of the mesh bounds has NaN", template.Key, agentTemplate.model.name));
					continue;
				}
				if (float.IsNaN(child.sharedMesh.bounds.extents.x) ||
				    float.IsNaN(child.sharedMesh.bounds.extents.y) ||
				    float.IsNaN(child.sharedMesh.bounds.extents.z)) {
					Debug.LogError(string.Format("[ID: {0}, model: {1}]: The extends of the mesh bounds has NaN", template.Key, agentTemplate.model.name));
					continue;
				}
			}
		}
		Debug.Log("DONE - VALIDATE TEMPLATES");
	}
}
