/*
 * Places this object, and optionally scales it, once in Start according to the screen's aspect
 * ratio. When Interface.IsWideScreen returns false the 16:10 values apply; otherwise a ratio above
 * 1.7 selects the 16:9 values and any other ratio the 5:3 values. Awake resets the scale to one
 * before that.
 */
using UnityEngine;

public class ScreenFit : MonoBehaviour
{
    public Vector2 Position16_10;
    public Vector2 Position16_9;
    public Vector2 Position5_3;
    public bool RePosition = true;
    public Vector2 Scale16_9;
    public bool ReScale = false;
    bool Initialized = false;
    void Awake()
    {
        transform.localScale = Vector3.one;
    }

    void Initialize()
    {
        Initialized = true;
        float ratio;
        if (Interface.IsWideScreen(out ratio))
        {
            if (ratio > 1.7f)
            {
                // 16:9
                if (RePosition)
                    gameObject.transform.localPosition = Position16_9;
                if (ReScale)
                    gameObject.transform.localScale = new Vector3(Scale16_9.x, Scale16_9.y, 1);
            }
            else
            {
                // 5:3
                if (RePosition)
                {
                    // A y of 0 in Position5_3 means use the midpoint of the 16:10 and 16:9
                    // positions, so y values of 10 and 20 give 15; Vector2 positions assigned here
                    // get z 0.
                    if (Position5_3.y == 0)
                    {
                        /// позиция для перехода к 5:3
                        float x = (Position16_10.x + Position16_9.x) / 2;
                        float y = (Position16_10.y + Position16_9.y) / 2;
                        gameObject.transform.localPosition = new Vector3(x, y, 0);
                    }
                    else
                        gameObject.transform.localPosition = Position5_3;
                }
	
                // The 5:3 scale lies halfway between 1 and Scale16_9, so 1.2 gives 1.1.
                if (ReScale)
                {
                    /// масштаб для перехода к 5:3
                    float x = (Scale16_9.x + 1) / 2;
                    float y = (Scale16_9.y + 1) / 2;
                    gameObject.transform.localScale = new Vector3(x, y, 1);
                }
            }
        }
        else
        {
            if (RePosition)
                gameObject.transform.localPosition = Position16_10;
            if (ReScale)
                gameObject.transform.localScale = new Vector3(1, 1, 1);/// масштаб для 16:10 оставляем без изменений.
	
        }
		
    }

    void Start()
    {
        Initialize();
    }
}
