/*
 * Fades an arrow in as the character comes closer, writing the alpha each frame into a copy of the
 * material so that each arrow fades on its own.
 */
using UnityEngine;

public class SwipeArrow : MonoBehaviour
{
    public MeshRenderer ArrowRenderer;
	Material mymat;
    public float MinDist;
    public Color basecol = new Color(0f, 1f, 0.71f, 1f);
    
    internal float FadeDist;
	public float FadeInStartDistance;
    
	public float MaxOpacity;
	
	void Start()
	{
        mymat = (Material)Instantiate(ArrowRenderer.sharedMaterial);
		ArrowRenderer.material = mymat;
        // FadeDist is the span over which opacity ramps up, measured from MinDist.
        FadeDist = FadeInStartDistance - MinDist;
    }

	internal float mydist;
	
    void Update()
	{
        mydist = Vector3.Distance(transform.position, Character.SharedInstance.CharacterVisualization.transform.position)-MinDist;
        // Alpha is 0 at FadeInStartDistance and MaxOpacity at MinDist. For example, with MinDist
        // 2, FadeInStartDistance 12 and MaxOpacity 0.8, a distance of 7 gives mydist 5, FadeDist
        // 10 and alpha 0.8*5/10 = 0.4. Alpha is capped at MaxOpacity when closer than MinDist, and
        // it goes below zero beyond FadeInStartDistance.
        float alpha = Mathf.Min(MaxOpacity*(FadeDist - mydist) / FadeDist, MaxOpacity);
        Color newcol = new Color(basecol.r, basecol.g, basecol.b, alpha);
		mymat.SetColor("_Color", newcol);
    }
    
    void OnDestroy()
    {
        // Destroys the material copy that Start created for this arrow.
        Destroy(mymat);
    }
}
