/*
 * Instantiates the Fabric prefab from Resources under this plugin's GameObject, adds FabricInit to
 * its first child and CrashlyticsInit to its second where they are missing, then initializes the
 * Fabric runtime.
 */
using System;
using UnityEngine;
using Fabric;
using Fabric.Internal;

public class OGCrashlytics:BasePlugin,IOGCrashlytics {
    private const int ChildFabric = 0;
    private const int ChildCrashlytics = 1;

    public override void Init(){
        GameObject gameObj = (GameObject)Resources.Load("Fabric");

        GameObject fabricCloneGO = (GameObject)UnityEngine.Object.Instantiate(gameObj,gameObject.transform);
        
        // Removes the "(Clone)" suffix that Instantiate appends and prefixes the name with "~".
        fabricCloneGO.name = "~" + fabricCloneGO.name.Replace("(Clone)",string.Empty);

        if(fabricCloneGO.transform.GetChild(ChildFabric).GetComponent<FabricInit>() == null){
            fabricCloneGO.transform.GetChild(ChildFabric).gameObject.AddComponent<FabricInit>();
        }

        if(fabricCloneGO.transform.GetChild(ChildCrashlytics).GetComponent<Fabric.Internal.Crashlytics.CrashlyticsInit>() == null){
            fabricCloneGO.transform.GetChild(ChildCrashlytics).gameObject.AddComponent<Fabric.Internal.Crashlytics.CrashlyticsInit>();
        }

        // Runs only after both init components have been ensured on the clone.
        Fabric.Runtime.Fabric.Initialize();
    }
}
