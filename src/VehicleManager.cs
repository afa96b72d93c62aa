/*
 * Turns a vehicle model into a drivable vehicle. spawnVehicle resolves an item type to a handling
 * name, finds the loadVehicles prefab whose Handling carries that name, copies it and hands the
 * copy to LoadVehicle. LoadVehicle adds a Vehicle and walks the hierarchy once, sorting child
 * objects by name into components, seat positions, wheel tags and a shared wheel mesh. It then
 * builds wheels from what was collected, finds the gun transforms, and adds physics and a
 * controller. processingVehicle, tag_wheels and wheel_dummy hold the vehicle being set up, one at
 * a time.
 */
using System.Collections.Generic;
using UnityEngine;

public class VehicleManager : MonoBehaviour
{
    public List<GameObject> loadVehicles;
    public static VehicleManager Singleton;
    private Vehicle processingVehicle;
    /// <summary>
    /// Object named exactly "wheel" found during the walk; when present, its copies become the
    /// visible wheels for every tag.
    /// </summary>
    private GameObject wheel_dummy;
    /// <summary>
    /// Objects whose names start with "wheel_", in walk order; each becomes one VehicleWheel.
    /// </summary>
    private List<GameObject> tag_wheels = new List<GameObject>();

    private WheelAlignment GetWheelAlignment(string wheelName)
    {
        if(wheelName == null)
            return WheelAlignment.None;
        // Only the eight exact tag names below map to a position. Any other "wheel_" name, such as
        // "wheel_x", gets None but still becomes a wheel.
        switch(wheelName)
        {
            case "wheel_rf_dummy":
                return WheelAlignment.RightFront;
            case "wheel_lf_dummy":
                return WheelAlignment.LeftFront;
            case "wheel_rm_dummy":
                return WheelAlignment.RightMid;
            case "wheel_lm_dummy":
                return WheelAlignment.LeftMid;
            case "wheel_rb_dummy":
                return WheelAlignment.RightRear;
            case "wheel_lb_dummy":
                return WheelAlignment.LeftRear;
            case "wheel_front":
                return WheelAlignment.MidFront;
            case "wheel_rear":
                return WheelAlignment.MidRear;
            default:
                return WheelAlignment.None;
        }
    }
    
    private void SetupWheels()
    {
        // Runs after RecursiveSetup, which fills tag_wheels and wheel_dummy. Each tag yields one
        // wheel with a collider on the tag itself and, when a mesh is available, a visual copy
        // parented under it.
        for(int i=0; i<tag_wheels.Count; i++)
        {
            GameObject wheelTag = tag_wheels[i];
            VehicleWheel wheel = new VehicleWheel();
            wheel.alignment = this.GetWheelAlignment(wheelTag.name);

            //if we have no visual wheel object, use the wheel collider's tag wheel
            if (wheel_dummy != null)
            {
                GameObject rendererWheel = null;
                
                // The copy is parented with worldPositionStays false, so it sits at the tag's
                // local origin.
                rendererWheel = GameObject.Instantiate(wheel_dummy);
                rendererWheel.active = true;
                rendererWheel.transform.SetParent(wheelTag.transform, false);
    
                wheel.renderWheel = rendererWheel;
                
                // Destroy is deferred to the end of the frame, so the dummy is still present and
                // is copied again for the remaining tags in this loop. Detaching it removes it
                // from the model's hierarchy at once.
                wheel_dummy.transform.SetParent(null);
                GameObject.Destroy(wheel_dummy);

            }
            else if (wheelTag.GetComponent<MeshRenderer>() != null)
            {
                GameObject rendererWheel = null;
                //instantiate a copy of the wheel because we're going to destroy this one
                rendererWheel = GameObject.Instantiate(wheelTag);
                rendererWheel.active = true;
                rendererWheel.transform.SetParent(wheelTag.transform, false);
    
                wheel.renderWheel = rendererWheel;
                
                //destrou mesh renderer of original wheel because we don't want a wheel to be visible at it's null position
                GameObject.Destroy(wheelTag.GetComponent<MeshRenderer>());
                rendererWheel = wheelTag;

            }

            //add wheel collider to the wheel tag
            wheel.collider = wheelTag.AddComponent<WheelCollider>();
            processingVehicle.wheels.Add(wheel);

        }
    }

    VehicleComponentState DetectComponentState(string name, out string componentName)
    {
        // Splits a raw name into base name and state. "door_lf_ok" gives "door_lf" and Ok,
        // "bonnet_dam" gives "bonnet" and Dam, and "chassis" comes back unchanged as Unkown.
        if(name.EndsWith("_ok"))
        {
            componentName = name.Substring(0, name.Length - 3);
            return VehicleComponentState.Ok;
        }
        if(name.EndsWith("_dam"))
        {
            componentName = name.Substring(0, name.Length - 4);
            return VehicleComponentState.Dam;
        }

        componentName = name;
        return VehicleComponentState.Unkown;
    }
    
    VehicleComponentSide DetectComponentSide(string partName)
    {
        // Reads the letter right after the first underscore. "door_lf_ok" gives Left, "door_rr"
        // gives Right, and "bump_front" gives Unkown because 'f' is neither.
        int underscore = partName.IndexOf("_");
        if(underscore == -1)
        {
            //not found
            return VehicleComponentSide.Unkown;
        }
        char sideLetter = partName[underscore+1];
        if(sideLetter == 'l')
        {
            return VehicleComponentSide.Left;
        }
        if(sideLetter == 'r')
        {
            return VehicleComponentSide.Right;
        }
        return VehicleComponentSide.Unkown;
    }
    VehicleComponent FindComponentByName(string componentName)
    {
        // Linear search by exact base name. Through RegisterComponent, each base name appears at
        // most once.
        for(int i=0; i<processingVehicle.components.Count; i++)
        {
            VehicleComponent vc = processingVehicle.components[i];
            if(vc.name.CompareTo(componentName) == 0)
            {
                return vc;
            }
        }
        return null;
    }
    VehicleComponent RegisterComponent(string componentName)
    {
        // Returning the existing entry is what joins the _ok and _dam objects of one part, such as
        // "door_lf_ok" and "door_lf_dam", into a single VehicleComponent.
        VehicleComponent existing = FindComponentByName(componentName);
        if(existing != null)
        {
            return existing;
        }
        
        VehicleComponent vc = new VehicleComponent();
        processingVehicle.components.Add(vc);
        vc.name = componentName;
        return vc;
    }

    void AddComponent(GameObject componentRaw, VehicleComponentType componentType)
    {
        string componentName;
        VehicleComponentState componentState;
        VehicleComponentSide componentSide;

        componentState = this.DetectComponentState(componentRaw.name, out componentName);
        componentSide = this.DetectComponentSide(componentRaw.name);
        VehicleComponent newVC = this.RegisterComponent(componentName);
        // Type, side and owner are rewritten for every object of the same part, so the last object
        // visited sets them.
        newVC.type = componentType;
        newVC.side = componentSide;
        newVC.owner = this.processingVehicle;

        if(componentType == VehicleComponentType.Door)
        {
            // Each door object gets its own interaction, so the intact and the damaged door of one
            // part both carry one, pointing at the shared component.
            componentRaw.AddComponent<VehicleComponentInteraction>();
            componentRaw.GetComponent<VehicleComponentInteraction>().vehComponent = newVC;
            // Seats by door prefix: lf 0, rf 1, lr 2, rr 3. Any other door keeps seat 0.
            if(componentRaw.name.StartsWith("door_lr"))
            {
                componentRaw.GetComponent<VehicleComponentInteraction>().seat = 2;
            }
            if(componentRaw.name.StartsWith("door_lf"))
            {
                componentRaw.GetComponent<VehicleComponentInteraction>().seat = 0;
            }
            if(componentRaw.name.StartsWith("door_rf"))
            {
                componentRaw.GetComponent<VehicleComponentInteraction>().seat = 1;
            }
            if(componentRaw.name.StartsWith("door_rr"))
            {
                componentRaw.GetComponent<VehicleComponentInteraction>().seat = 3;
            }
        }
        if(componentState == VehicleComponentState.Dam)
        {
            newVC.dam = componentRaw;
        }
        else if(componentState == VehicleComponentState.Ok)
        {
            newVC.ok = componentRaw;
        }
        else
        {
            newVC.ok = componentRaw;
        }
    }

    private void RecursiveSetup(Transform t)
    {
        //level 1 tag delete
        if(t.gameObject.name == "collisions_dummy")
        {
            // Returning right after this skips the whole collision subtree, so none of its
            // children are classified.
            t.gameObject.SetActive(false);
            GameObject.Destroy(t.gameObject);
            return;
        }
        
        //find children meshrenderers
        MeshRenderer mr = t.gameObject.GetComponent<MeshRenderer>();

        // Doors are registered whether or not they have a MeshRenderer, unlike the parts below.
        if(t.gameObject.name.StartsWith("door"))
        {
            this.AddComponent(t.gameObject, VehicleComponentType.Door);
        }

        //it is real model parts
        if(mr != null)
        {
            //if chassis - leave enabled
            //this will be just a chassis
            if(t.gameObject.name.CompareTo("chassis") == 0)
            {
                t.gameObject.SetActive(true);
            }
            //level 2 mesh is not visible
            //this will not be a chassis
            else if (t.gameObject.name.EndsWith("_vlo"))
            {
                // Because these checks are chained, a mesh ending in _vlo is only hidden and never
                // registered, even if it starts with bonnet, boot or bump.
                t.gameObject.SetActive(false);
            }
            else if (t.gameObject.name.StartsWith("bonnet"))
            {
                this.AddComponent(t.gameObject, VehicleComponentType.Bonnet);
            }
            else if (t.gameObject.name.StartsWith("boot"))
            {
                this.AddComponent(t.gameObject, VehicleComponentType.Boot);
            }
            else if (t.gameObject.name.StartsWith("bump_front"))
            {
                this.AddComponent(t.gameObject, VehicleComponentType.FrontBumper);
            }
            else if (t.gameObject.name.StartsWith("bump_rear"))
            {
                this.AddComponent(t.gameObject, VehicleComponentType.RearBumper);
            }
        }
            
        if(t.gameObject.name == "static_prop")
        {

        }


        //frontseat ped pos
        if(t.gameObject.name == "ped_frontseat")
        {
            processingVehicle.ped_frontseat = t.gameObject.transform;
        }

        //backseat ped pos
        if(t.gameObject.name == "ped_backseat")
        {
            processingVehicle.ped_backseat = t.gameObject.transform;
        }
        
        // A wheel tag's own children are still walked below, so parts under a tag are classified
        // too.
        if(t.gameObject.name.StartsWith("wheel_"))
        {
            tag_wheels.Add(t.gameObject);
        }
        //check if this is a wheel dummy, process it later
        else if(t.gameObject.name.CompareTo("wheel") == 0)
        {
            // The exact name "wheel" does not start with "wheel_", so it never lands in
            // tag_wheels.
            this.wheel_dummy = t.gameObject;
        }

        //recursively process hierarchy
        for(int i=0; i<t.childCount; i++)
        {
            Transform child = t.GetChild(i);
            GameObject go = child.gameObject;
            // Depth-first in child order, so a part's _ok and _dam objects may be met in either
            // order.
            this.RecursiveSetup(child);
        }
    }

    private void OnDestroy()
    {
        VehicleManager.Singleton = null;
    }

    void Start()
    {
        VehicleManager.Singleton = this;
    }

    public string findVehicleNameForItemType(ItemType it)
    {
        // Only Tank and Jeep map to a name. Every other item type gets null, which makes the
        // lookup and spawnVehicle return null.
        switch(it)
        {
        case ItemType.Tank:
            return "Tank";
        case ItemType.Jeep:
            return "Jeep1";
        }
        
        return null;
    }
    //finds vehicle model to instantiate
    public GameObject findVehicleDefForItemType(ItemType it)
    {
        string name = this.findVehicleNameForItemType(it);
        return this.findVeheicleDefForName(name);
    }
    public GameObject findVeheicleDefForName(string name)
    {
        if(name == null)
            return null;
            
        if(this.loadVehicles == null)
            return null;
            
        // Prefabs that are missing or lack a Handling are skipped; the first whose handlingName
        // equals the name wins.
        for(int i=0; i<this.loadVehicles.Count; i++)
        {
            GameObject go = loadVehicles[i];
            if(go == null)
                continue;
            Handling h = go.GetComponent<Handling>();
            if(h == null)
                continue;
            if(h.handlingName.CompareTo(name) == 0)
            {
                return go;
            }
        }
        return null;
    }
    
    //very convenient method
    public GameObject spawnVehicle(ItemType itemType, Vector3 pos, Vector3 eulerAngles)
    {
        string name = this.findVehicleNameForItemType(itemType);
        if(name == null)
            return null;
        return this.spawnVehicle(name, pos, eulerAngles);
    }

    public GameObject spawnVehicle(string name, Vector3 pos, Vector3 eulerAngles)
    {
        if(name == null)
            return null;
        
        //find veh
        GameObject go = this.findVeheicleDefForName(name);
        if(go == null)
            return null;

        //instantiate or for non net duplicate
        GameObject gameModel = GameObject.Instantiate(go);
        //setup
        gameModel = this.LoadVehicle(gameModel);
        // Setup ran on the copy, so the prefab in loadVehicles keeps its original hierarchy.
        gameModel.active = true;
        gameModel.transform.position = pos;
        gameModel.transform.eulerAngles = eulerAngles;
        return gameModel;
    }

    //dynamically add components for a vehicle
    public GameObject LoadVehicle(GameObject model)
    {
        processingVehicle = model.AddComponent<Vehicle>();

        //reset cache
        tag_wheels.Clear();
        // Clearing first keeps the wheel tags and wheel mesh of a previously loaded vehicle out of
        // this one. RecursiveSetup must then run before SetupWheels, which consumes what it
        // collects.
        wheel_dummy = null;
        RecursiveSetup(model.transform);
        SetupWheels();

        processingVehicle.turret = model.transform.FindDeepChild("main_gun");
        processingVehicle.gun = model.transform.FindDeepChild("gun");
        processingVehicle.tag_muzzle = model.transform.FindDeepChild("tag_muzzle");

        // Every registered component gets SetState(false) before physics is set up.
        foreach (VehicleComponent vehiclePart in processingVehicle.components)
        {
            vehiclePart.SetState(false);
        }

        //add physics to chassis
        VehiclePhysics phy = model.AddComponent<VehiclePhysics>();
        // Physics is initialised with the finished Vehicle, including its wheels, and with the
        // model's own Handling.
        phy.InitializePhysics(processingVehicle, model.GetComponent<Handling>());
        
        //player specific stuff
        model.AddComponent<PlayerVehicleController>();
        
        return model;
    }

}
