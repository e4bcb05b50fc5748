/*
 * Drives one enemy on the panel grid. It adds itself to ControllerBehavior.enemies on wake, marks
 * its panel occupied every frame, and in LateUpdate takes whatever blue damage its panel holds,
 * scaled by element weakness. Moves go through BattlesquareBehavior's red and occupancy checks in
 * one of three ways: instant snaps, warp coroutines that hide the model behind a spawned effect,
 * or slides that claim the new panel first and animate afterwards. Flashes and stun colouring swap
 * renderer materials, then restore them from the per-renderer snapshot taken in Awake, so the set
 * of child renderers must stay the same for the indices to line up.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class EnemyBehavior : MonoBehaviour {

    public int panelLocation;
    public int HP;
    /// <summary>
    /// One list per child renderer, in GetComponentsInChildren order, holding that renderer's
    /// materials as they were in Awake; setEmpty restores from it by the same index.
    /// </summary>
    private List<List<Material>> savedMaterials = new List<List<Material>>();
    private Material yellowMat;
    private Material whiteMat;
    private Texture2D yellowTex;
    private Texture2D whiteTex;
    Camera cam = new Camera();
    public ControllerBehavior.Element element;
    /// <summary>
    /// Grows by 0.5 per frame while stunned and ends the stun once it passes 100, so a stun lasts
    /// 201 frames.
    /// </summary>
    private float stunnedTimer = 0;
    public bool isHPdrawn = true;
    /// <summary>
    /// While true, a chip hit with damageMode 0 syncs the player, stuns this enemy and clears the
    /// flag, so each window allows only one counter.
    /// </summary>
    public bool counterable = false;
    public bool stunned = false;
    public bool boss = false;
    public int row = 0;

    public string virusName;
    public int nameYPos;
    public bool invul = false;
    private Texture[] originalMaterials;
    public bool isInvisible = false;
    /// <summary>
    /// Enabled flags saved by warpInvis, index-aligned with GetComponentsInChildren, and read back
    /// by warpAppear.
    /// </summary>
    private bool[] invisList = new bool[1];
    private GameObject warpEffect;
    
    /// <summary>
    /// The snapshot taken here is what setEmpty returns to, so it must be taken before any flash or
    /// warp shader change touches the renderers.
    /// </summary>
    void Awake(){
        addToArrays();
        transform.parent = GameObject.Find("OnScreen").transform;
        yellowMat = Resources.Load<Material>("Materials/stun");
        whiteMat = Resources.Load<Material>("Materials/white");
        yellowTex = Resources.Load<Texture2D>("Textures/yellow");
        whiteTex = Resources.Load<Texture2D>("Textures/white");
        int k = 0;
        foreach(Renderer r in GetComponentsInChildren<Renderer>()){
            savedMaterials.Add(new List<Material>());
            foreach(Material m in r.materials)
                savedMaterials[k].Add(m);
            k++;
        }        
    }
	
    void Start () {
        cam = GameObject.Find("Main Camera").camera;
        // Only the yellow material gets its texture here; setWhite assigns the white texture on
        // each of its calls instead.
        yellowMat.mainTexture = yellowTex;            
    }
	
    /// <summary>
    /// HP pushed below zero by a hit in the previous LateUpdate is clamped back to 0 at the end of
    /// this update.
    /// </summary>
    void Update () {
        notifyPanel();  
        calculateRow();
        statusManager();

        if(HP < 0){
            HP = 0;
        }
    }

    /// <summary>
    /// Damage is read in LateUpdate so that damage written to panels during this frame's Update
    /// calls is seen in the same frame.
    /// </summary>
    void LateUpdate(){
        isDamaged();
    }

    private void calculateRow(){
        // Panels are numbered row*10 + column, so 23 gives row 2. The division is integer division,
        // so FloorToInt changes nothing.
        row = Mathf.FloorToInt(panelLocation / 10);
    }

    private void addToArrays(){
        ControllerBehavior.enemies.Add(gameObject);
    }

    private void statusManager(){
        if(stunned) stunnedTimer += 0.5f;
        // On the frame before the reset the timer is 100, which shows the saved materials, so the
        // stun ends uncoloured.
        if(stunnedTimer > 100){
            stunned = false;
            stunnedTimer = 0;
        }
        if(stunnedTimer > 0){
            // With 0.5 steps the timer runs 0.5, 1, 1.5, 2 and so on, and only 1, 3, 5 and so on
            // leave a remainder of 1. The flash colour, white for bosses and yellow otherwise,
            // therefore shows one frame in four, and the saved materials show on the other three.
            if(stunnedTimer % 2 == 1){
                if(!boss) setYellow();
                else setWhite();
            }
            else{
                setEmpty();
            }
        }
    }    
    /// <summary>
    /// Snaps to a panel unless that panel is red for this enemy and ignoreRed is false, or it
    /// reports as occupied. The old panel is released before the new one is claimed. A refused move
    /// changes nothing and is not reported to the caller.
    /// </summary>
    public void changeLocation(int panelToMoveTo, bool ignoreRed){                
        if(ControllerBehavior.panels[panelToMoveTo].GetComponent<BattlesquareBehavior>().getRed(gameObject) && !ignoreRed){
            return;
        }
        if(!ControllerBehavior.panels[panelToMoveTo].GetComponent<BattlesquareBehavior>().getOccupied(gameObject)){                        
            if((ControllerBehavior.panels[panelLocation])!=null) ControllerBehavior.panels[panelLocation].GetComponent<BattlesquareBehavior>().Occupy(false, this.gameObject);
            transform.position = ControllerBehavior.panels[panelToMoveTo].transform.position;
            ControllerBehavior.panels[panelToMoveTo].GetComponent<BattlesquareBehavior>().Occupy(true, this.gameObject);
            panelLocation = panelToMoveTo;            
        }
    }
    
    /// <summary>
    /// Behaves like the two-argument overload with ignoreRed false.
    /// </summary>
    public void changeLocation(int panelToMoveTo){                
        if(ControllerBehavior.panels[panelToMoveTo].GetComponent<BattlesquareBehavior>().getRed(gameObject)){
            return;
        }
        if(!ControllerBehavior.panels[panelToMoveTo].GetComponent<BattlesquareBehavior>().getOccupied(gameObject)){                        
            if((ControllerBehavior.panels[panelLocation])!=null) ControllerBehavior.panels[panelLocation].GetComponent<BattlesquareBehavior>().Occupy(false, this.gameObject);
            transform.position = ControllerBehavior.panels[panelToMoveTo].transform.position;
            ControllerBehavior.panels[panelToMoveTo].GetComponent<BattlesquareBehavior>().Occupy(true, this.gameObject);
            panelLocation = panelToMoveTo;            
        }
    }
    
    /// <summary>
    /// The 5/120 s waitTime keeps the model hidden for twice that, 1/12 s, after a 3/60 s shader
    /// phase.
    /// </summary>
    public void changeLocationWithEffect(int panelToMoveTo){        
        StartCoroutine(move(5/120f, panelToMoveTo));        
    }    

    public void changeLocationWithColoredEffect(int panelToMoveTo, Color color){
        StartCoroutine(move(5/120f, panelToMoveTo, color));
    }

    public void changeLocationWithColoredEffectIgnoreRed(int panelToMoveTo, Color color){
        StartCoroutine(moveIgnoreColor(5/120f, panelToMoveTo, color));
    }

    /// <summary>
    /// Occupancy and panelLocation switch at once while the model is still travelling, and unlike
    /// changeLocation the target is not checked for being occupied.
    /// </summary>
    public void changeLocationSlide(int panelToMoveTo, float speed){
        if(ControllerBehavior.panels[panelToMoveTo].GetComponent<BattlesquareBehavior>().getRed(gameObject)){
            return;
        }
        if(ControllerBehavior.panels[panelLocation] != null){
            ControllerBehavior.panels[panelToMoveTo].GetComponent<BattlesquareBehavior>().Occupy(true, gameObject);
            ControllerBehavior.panels[panelLocation].GetComponent<BattlesquareBehavior>().Occupy(false, gameObject);
        }
                
        // Neighbours differ by 1 along a row and by 10 between rows, and each slide covers 2
        // units, so -1 moves -2 on x and -10 moves +2 on z. For any other target no slide starts,
        // but occupancy and panelLocation still change.
        if(panelToMoveTo == panelLocation-1){
            StartCoroutine(slideMovement(new Vector3(-2,0,0), speed));
        }
        else if(panelToMoveTo == panelLocation-10){
            StartCoroutine(slideMovement(new Vector3(0,0,2), speed));
        }
        else if(panelToMoveTo == panelLocation+10){
            StartCoroutine(slideMovement(new Vector3(0,0,-2), speed));            
        }
        else if(panelToMoveTo == panelLocation+1){
            StartCoroutine(slideMovement(new Vector3(2,0,0), speed));
        }
        panelLocation = panelToMoveTo;  
    }

    /// <summary>
    /// Same as changeLocationSlide, minus the red-panel check.
    /// </summary>
    public void changeLocationSlideIgnoreRed(int panelToMoveTo, float speed){        
        if(ControllerBehavior.panels[panelLocation] != null){
            ControllerBehavior.panels[panelToMoveTo].GetComponent<BattlesquareBehavior>().Occupy(true, gameObject);
            ControllerBehavior.panels[panelLocation].GetComponent<BattlesquareBehavior>().Occupy(false, gameObject);
        }
                
        if(panelToMoveTo == panelLocation-1){
            StartCoroutine(slideMovement(new Vector3(-2,0,0), speed));
        }
        else if(panelToMoveTo == panelLocation-10){
            StartCoroutine(slideMovement(new Vector3(0,0,2), speed));
        }
        else if(panelToMoveTo == panelLocation+10){
            StartCoroutine(slideMovement(new Vector3(0,0,-2), speed));            
        }
        else if(panelToMoveTo == panelLocation+1){
            StartCoroutine(slideMovement(new Vector3(2,0,0), speed));
        }
        panelLocation = panelToMoveTo;  
    }

    /// <summary>
    /// Setting panelLocation first makes changeLocation release and then reclaim the same panel, so
    /// no other panel is freed.
    /// </summary>
    private void Spawn(int loc){        
        panelLocation = loc;
        changeLocation(loc);              
    }    

    private void notifyPanel(){
        // Only panels 1 to 26 are claimed here; panel 0 and anything from 27 up are skipped.
        if(panelLocation > 0 && panelLocation < 27){
            ControllerBehavior.panels[panelLocation].GetComponent<BattlesquareBehavior>().Occupy(true, gameObject);
        }
    }

    public void isDamaged(){
        // Any positive blue damage on the current panel counts as a hit unless invul is set.
        if(ControllerBehavior.panels[panelLocation].GetComponent<BattlesquareBehavior>().damageValueBlue > 0 && !invul){            
            setWhite();       
            StartCoroutine(recoverWhite());     
            // The loss is panel damage times calculateWeakness(own element, hit element); for
            // example, 10 damage with a multiplier of 2 removes 20 HP.
            HP -= (ControllerBehavior.panels[panelLocation].GetComponent<BattlesquareBehavior>().damageValueBlue * ControllerBehavior.calculateWeakness(element,ControllerBehavior.panels[panelLocation].GetComponent<BattlesquareBehavior>().damageElement));
            
            // HP can fall below zero here; Update clamps it on the next frame.
            if(HP <= 0){                
                die();
            }
            if(counterable && ControllerBehavior.panels[panelLocation].GetComponent<BattlesquareBehavior>().isChipDmg && ControllerBehavior.panels[panelLocation].GetComponent<BattlesquareBehavior>().damageMode == 0){
                GameObject.Find("OnScreen").GetComponentInChildren<PlayerBehavior>().setSync(true);
                StartCoroutine(getStunned());
                counterable = false;
            }
            // After the HP and counter checks have read the panel, its blue damage is set back
            // through ApplyDamageBlue with 0 and the Null element.
            ControllerBehavior.panels[panelLocation].GetComponent<BattlesquareBehavior>().ApplyDamageBlue(0,false, ControllerBehavior.Element.Null, gameObject);                           
        }
    }  

    /// <summary>
    /// The white flash lasts 3/60 s (0.05 s) before the saved materials come back.
    /// </summary>
    IEnumerator recoverWhite(){
        yield return new WaitForSeconds(3/60f);
        setEmpty();
    }
    
    /// <summary>
    /// Runs for as long as stunned is true and re-pauses animations every frame. statusManager
    /// clears the flag, and only then are animations resumed. Boss animations are never paused.
    /// </summary>
    IEnumerator getStunned(){
        stunned = true;
        while(stunned){
            if(!boss)
                pauseAllAnimations();
            yield return null;
        }
        if(!boss)
            resumeAllAnimations();        
    }

    /// <summary>
    /// Speed 0 freezes every state of the legacy Animation component; resumeAllAnimations sets them
    /// all to 1, not to their earlier speeds.
    /// </summary>
    public void pauseAllAnimations(){
        foreach(AnimationState state in animation){
            state.speed = 0;
        }            
    }

    public void resumeAllAnimations(){
        foreach(AnimationState state in animation){
            state.speed = 1;
        }            
    }

    /// <summary>
    /// speed is the fraction of the slide completed per second, so a speed of 4 takes about 0.25 s.
    /// Clamping each step to 1 - t makes t land exactly on 1.
    /// </summary>
    IEnumerator slideMovement(Vector3 loc, float speed){        
        float t = 0.0f;
        while (t < 1.0f)
        {
            float step = Mathf.Clamp(Time.deltaTime * speed, 0, 1.0f - t);
            t += step;
            // Moves 2 units over the slide in total, since t and the distance advance by the same
            // step per frame and t stops at 1.
            transform.Translate(loc * step, ControllerBehavior.onScreen.transform);
            yield return new WaitForSeconds(0);
        }                
    }    
    
    /// <summary>
    /// Bosses are turned white as the death effect starts.
    /// </summary>
    private void die(){
        GameObject death = Instantiate(Resources.Load<GameObject>("Prefabs/Effects/VirusDeath")) as GameObject;
        death.GetComponent<VirusDeathBehavior>().setup(this, boss);
        if(boss) setWhite();
    }
    
    public void setEmpty(){   
        // Restores each non-particle renderer's Awake materials.
        int k = 0;     
        // k counts every renderer, as Awake did, so particle renderers keep their own entries.
        foreach(Renderer r in GetComponentsInChildren<Renderer>()){
            if(r.gameObject.particleSystem == null){
                r.materials = savedMaterials[k].ToArray();   
            }
            k++;
        }         
    }

    public void setYellow(){
        // Each material slot is replaced by the one shared yellowMat, so the number of slots stays
        // the same.
        List<Material> yellow = new List<Material>();
        foreach(Renderer r in GetComponentsInChildren<Renderer>()){                       
            if(r.gameObject.particleSystem == null){
                foreach(Material m in r.materials)
                    yellow.Add(yellowMat);           
                r.materials = yellow.ToArray();
                yellow.Clear();
            }
        }
    }

    public void setWhite(){
        List<Material> white = new List<Material>();
        whiteMat.mainTexture = whiteTex;
        foreach(Renderer r in GetComponentsInChildren<Renderer>()){
            if(r.gameObject.particleSystem == null){
                foreach(Material m in r.materials)
                    white.Add(whiteMat);           
                r.materials = white.ToArray();
                white.Clear();
            }        
        }
    }

    public void setInvul(bool setter){
        invul = setter;
    }
    
    /// <summary>
    /// The number sits 0.57 world units below the panel centre. Its screen y is flipped with
    /// Screen.height because GUI coordinates start at the top-left, while WorldToScreenPoint starts
    /// at the bottom-left.
    /// </summary>
    public void drawHP(){        
        if(isHPdrawn && HP > 0){
            Vector3 current = ControllerBehavior.panels[panelLocation].transform.position;
            current.y += -0.57f;
            if(ControllerBehavior.General != null){
                ControllerBehavior.drawText(ControllerBehavior.General, 3, HP.ToString(), new Vector2(cam.WorldToScreenPoint(current).x, Screen.height-cam.WorldToScreenPoint(current).y));                        
            }
        }
    }

    /// <summary>
    /// The plate is right-aligned at nameYPos, and the name text starts 230 pixels from the right
    /// edge.
    /// </summary>
    public void drawName(Texture tex){
        GUI.DrawTexture(new Rect(Screen.width - tex.width, nameYPos, tex.width, tex.height), tex);
        ControllerBehavior.drawText(ControllerBehavior.General, 4, virusName, new Vector2(Screen.width-230, nameYPos));
    }

    /// <summary>
    /// Saves each renderer's enabled flag before hiding it, so warpAppear re-enables only the
    /// renderers that were visible.
    /// </summary>
    private void warpInvis(){
        int k = 0;
        invisList = new bool[GetComponentsInChildren<Renderer>().Length];
        foreach(Renderer r in GetComponentsInChildren<Renderer>()){
            invisList[k] = r.enabled;            
            r.enabled = false;
            k++;
        }
    }

    /// <summary>
    /// Restores visibility by index, then sets non-particle materials to Unlit With Shadows rather
    /// than to their earlier shaders. invisList is then cut back to one entry.
    /// </summary>
    private void warpAppear(){
        int k = 0;
        foreach(Renderer r in GetComponentsInChildren<Renderer>()){
            r.enabled = invisList[k];
            k++;
            foreach(Material m in r.materials){
                if(m.shader.name != "Particles/~Additive-Multiply"){
                    m.shader = Shader.Find("Unlit With Shadows");
                    m.SetFloat("_Cutoff", 0.5f);
                } 
            }
        }
        invisList = new bool[1];
    }

    /// <summary>
    /// Non-particle materials use the Warp shader for 3/60 s. The model is then hidden, a warping
    /// effect spawns at the old panel and the move is made. After 2*waitTime the effect is
    /// destroyed and the model shown again. If the move is refused, the enemy reappears where it
    /// was.
    /// </summary>
    IEnumerator move(float waitTime, int moveTo){
        foreach(Renderer r in GetComponentsInChildren<Renderer>()){
            foreach(Material m in r.materials){
                if(m.shader.name != "Particles/~Additive-Multiply"){
                    m.shader = Shader.Find("Warp");
                    m.SetFloat("_Cutoff", 0.5f);
                } 
            }
        }
        yield return new WaitForSeconds(3/60f);
        warpInvis();
        warpEffect = Instantiate(Resources.Load<GameObject>("Prefabs/Effects/warping")) as GameObject;        
        warpEffect.GetComponent<WarpBehavior>().spawn(waitTime, panelLocation, panelLocation, null);                
        changeLocation(moveTo);        
        yield return new WaitForSeconds(waitTime*2);
        Destroy(warpEffect);        
        warpAppear();
    }

    /// <summary>
    /// Runs the same sequence, but the warp effect's materials are retextured and tinted with
    /// color; red panels still block the move.
    /// </summary>
    IEnumerator move(float waitTime, int moveTo, Color color){
        foreach(Renderer r in GetComponentsInChildren<Renderer>()){
            foreach(Material m in r.materials){
                if(m.shader.name != "Particles/~Additive-Multiply"){
                    m.shader = Shader.Find("Warp");
                    m.SetFloat("_Cutoff", 0.5f);
                } 
            }
        }
        yield return new WaitForSeconds(3/60f);
        warpInvis();
        warpEffect = Instantiate(Resources.Load<GameObject>("Prefabs/Effects/warping")) as GameObject;        
        foreach(Renderer r in warpEffect.GetComponentsInChildren<Renderer>()){
            foreach(Material m in r.materials){
                m.mainTexture = Resources.Load<Texture>("Textures/warpTextureColor");
                m.color = color;
            }
        }
        warpEffect.GetComponent<WarpBehavior>().spawn(waitTime, panelLocation, panelLocation, null);                
        changeLocation(moveTo, false);        
        yield return new WaitForSeconds(waitTime*2);
        Destroy(warpEffect);       
        warpAppear(); 
    }

    /// <summary>
    /// Passes ignoreRed true, so red panels do not block the move, though occupied panels still do.
    /// </summary>
    IEnumerator moveIgnoreColor(float waitTime, int moveTo, Color color){
        foreach(Renderer r in GetComponentsInChildren<Renderer>()){
            foreach(Material m in r.materials){
                if(m.shader.name != "Particles/~Additive-Multiply"){
                    m.shader = Shader.Find("Warp");
                    m.SetFloat("_Cutoff", 0.5f);
                } 
            }
        }
        yield return new WaitForSeconds(3/60f);
        warpInvis();
        warpEffect = Instantiate(Resources.Load<GameObject>("Prefabs/Effects/warping")) as GameObject;        
        foreach(Renderer r in warpEffect.GetComponentsInChildren<Renderer>()){
            foreach(Material m in r.materials){
                m.mainTexture = Resources.Load<Texture>("Textures/warpTextureColor");
                m.color = color;
            }
        }
        warpEffect.GetComponent<WarpBehavior>().spawn(waitTime, panelLocation, panelLocation, null);                
        changeLocation(moveTo, true);        
        yield return new WaitForSeconds(waitTime*2);
        Destroy(warpEffect);       
        warpAppear(); 
    }
}
