/*
 * Configures a pooled gun projectile as an arrow, dagger, ninja star or fist. Its collider stays
 * off until fired, and every type but the fist stays invisible until then. On firing it plays the
 * type's sound, and Update spins ninja stars. Setup handles sprite and collider, and Update
 * reveals the projectile on the first frame after Projectile.Fire.
 */
using UnityEngine;

public class GunProjectile : Projectile
{
	public SpriteRenderer m_spriteRenderer;

	public BoxCollider2D m_boxCollider;

	public Sprite m_arrowSprite;

	public Sprite m_daggerSprite;

	public Sprite m_ninjaStarSprite;

    public Sprite m_christmasSprite;

	private GunPipe.ProjectileType m_projectileType;

    public SFXPlayer m_arrowSFX;
    public SFXPlayer m_fistSFX;
    public SFXPlayer m_starSFX;
	
	public void Setup(GunPipe.ProjectileType projectileType)
	{
		Reset();

		m_projectileType = projectileType;

		// Hidden with the collider off until Update sees m_fired; the fist case turns its renderer
		// back on so it shows on the gun before firing.
		m_spriteRenderer.enabled = false;
		m_boxCollider.enabled = false;

		switch (m_projectileType)
		{
		case GunPipe.ProjectileType.Arrow:
			m_spriteRenderer.sprite = m_arrowSprite;
			// Renderer bounds are in world space, so the collider size follows the sprite at the
			// object's current scale.
			m_boxCollider.size = m_spriteRenderer.bounds.size;
		break;
		case GunPipe.ProjectileType.Dagger:
			m_spriteRenderer.sprite = m_daggerSprite;
			m_boxCollider.size = m_spriteRenderer.bounds.size;
		break;
		case GunPipe.ProjectileType.NinjaStar:
			m_spriteRenderer.sprite = m_ninjaStarSprite;
			m_boxCollider.size = m_spriteRenderer.bounds.size;
		break;
		case GunPipe.ProjectileType.Fist:
			m_spriteRenderer.enabled = true;

            // .Value requires level data for the active scene. For other themes the renderer keeps
            // its current sprite.
            if (LevelDatabase.instance.GetLevelDataForActiveScene().Value.LevelTheme == LevelTheme.Christmas)
            {
                m_spriteRenderer.sprite = m_christmasSprite;
            }

            // Fixed box for the fist, offset 2.2 units left of the pivot.
            m_boxCollider.offset = new Vector2(-2.2f, 0.0f);
			m_boxCollider.size = new Vector2(1.6f, 1.8f);
		break;
		}
	}

	public override void Update()
	{
		base.Update();

		if (m_fired)
		{
			if (!m_spriteRenderer.enabled)
			{
				m_spriteRenderer.enabled = true;
			}

			if (!m_boxCollider.enabled)
			{
				m_boxCollider.enabled = true;
			}
		}

		if (m_projectileType == GunPipe.ProjectileType.NinjaStar)
		{
            // Spins 500 degrees a second around z; the Reset call in Setup zeroes the rotation for
            // the next use.
            transform.Rotate(Vector3.forward, 500.0f * Time.deltaTime);
		}

	}

    protected override void FireAdditionalLogic()
    {
        base.FireAdditionalLogic();

        switch (m_projectileType)
        {
            case GunPipe.ProjectileType.Arrow:
                m_arrowSFX.PlayClip();
            break;
            // Dagger shares the arrow clip.
            case GunPipe.ProjectileType.Dagger:
                m_arrowSFX.PlayClip();
            break;
            case GunPipe.ProjectileType.NinjaStar:
                m_starSFX.PlayClip();
            break;
            case GunPipe.ProjectileType.Fist:
                m_fistSFX.PlayClip();
            break;
        }
    }

}
