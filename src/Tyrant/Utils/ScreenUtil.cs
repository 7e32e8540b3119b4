/*
 * Scales coordinates from a 1024×768 design space to the current screen, wraps text by word count,
 * sorts points into screen quadrants, and picks cards, components, containers or drop targets by
 * raycasting through every collider along a camera ray. The picking methods differ in how they
 * choose among hits: by z position, by hit distance, by identity or by first found. Sprite helpers
 * read the size or set the tint of a sprite component when one is attached.
 */
using UnityEngine;
using static Managers;

namespace Tyrant.Utils
{
	/// <summary>
	/// Provide utility methods for screen interaction
	/// </summary>
	public static class ScreenUtil
	{
		public static Vector2 NATIVE_RESOLUTION = new Vector2(1024, 768); // since UI is designed in NGUI relative to its own pixel size

        //scales up or down a screen coordinate to match the NATIVE_RESOLUTION proportional to current screen resolution
        //allows user to define an input coordinate and the resulting output to percentage-scale up/down relative to other screens in pixels
        public static Vector2 ScaleCoords(this Vector2 coords)
        {
            return ScaleCoords(coords, NATIVE_RESOLUTION, new Vector2((float)Screen.width, (float)Screen.height), false, false);
        }

        /// <summary>
        /// Scales each axis by its own ratio, then may mirror within the scaled size. Example:
        /// (100, 200) from 1024×768 to 2048×1536 gives (200, 400), and with invertY it gives (200,
        /// 1136).
        /// </summary>
        public static Vector2 ScaleCoords(this Vector2 coords, Vector2 origSize, Vector2 scaledSize, bool invertX, bool invertY)
        {
            Vector2 result = coords;
            float ratioX = scaledSize.x / origSize.x;
            float ratioY = scaledSize.y / origSize.y;

            result.x = coords.x * ratioX;
            result.y = coords.y * ratioY;

            if (invertX)
            {
                result.x = scaledSize.x - result.x;
            }

            if (invertY)
            {
                result.y = scaledSize.y - result.y;
            }

            return result;
        }

		public static string FormatToWidth(this string source, float charWidth, float lineWidth)
		{
			if(string.IsNullOrEmpty(source))
				return string.Empty;
				
			// Counts only non-space characters and breaks before the next word once the count
			// reaches the limit, so a line can overrun by one word. Example: charWidth 10 and
			// lineWidth 55 give 5, so "abc de fg" becomes "abc de \nfg ", with a trailing space.
			int maxCharsPerLine = Mathf.FloorToInt(lineWidth/charWidth);
			string[] splits = source.Split(" ".ToCharArray());
			string formatted = string.Empty;
			int j = 0;
			for(int i = 0; i < splits.Length; ++i)
			{
				if(j >= maxCharsPerLine)
				{
					formatted += "\n";
					j = 0;
				}
				formatted += splits[i].Trim() + " ";
				j += splits[i].Trim().Length;
			}
			return formatted;
		}

		public static TScreenZone ToZone(this Vector3 position)
		{
			return ToZone(position, ScreenMgr.ScreenWidth, ScreenMgr.ScreenHeight);
		}

		/// <summary>
		/// A point on a half-line counts as left (x &lt;= half) and as upper (y &gt;= half).
		/// Example on 1024×768: (512, 384) is UpperLeft.
		/// </summary>
		public static TScreenZone ToZone(this Vector3 position, float screenWidth, float screenHeight)
		{
			float halfWidth = screenWidth / 2;
			float halfHeight = screenHeight / 2;

			if (position.y >= halfHeight)
				return position.x <= halfWidth ? TScreenZone.UpperLeft : TScreenZone.UpperRight;

			return position.x <= halfWidth ? TScreenZone.LowerLeft : TScreenZone.LowerRight;
		}

		public static Vector3 ToWholeVector(this Vector3 position)
		{
			// Values ending in .5 round to the even integer, so 2.5 becomes 2 and 3.5 becomes 4.
			return new Vector3(Mathf.RoundToInt(position.x), Mathf.RoundToInt(position.y), Mathf.RoundToInt(position.z));
		}

		public static UICard PickCard(this GameObject container, Vector2 screenPos)
		{
			return PickCard(container, screenPos, true, true);
		}

		/// <summary>
		/// Picks the card whose collider has the smallest z among all hits, but only when the ray
		/// also hits the container, or when container is null and anything is hit. A nearer
		/// collider without a card clears the pick, and a nearer card that fails the combat or
		/// inventory filter leaves it unchanged. RaycastAll hits are unordered, so z decides, not
		/// distance.
		/// </summary>
		public static UICard PickCard(this GameObject container, Vector2 screenPos, bool includeCombatCard, bool includeInventoryCard)
		{
			Ray ray = Camera.main.ScreenPointToRay(screenPos);
			RaycastHit[] hits = Physics.RaycastAll(ray, float.PositiveInfinity);
			int i = 0;
			Vector3 closestCardPosition = new Vector3(0f, 0f, float.PositiveInfinity);
			UICard closedCard = null;
			bool valid = false;
			for (; i < hits.Length; i++)
			{
				RaycastHit hit = hits[i];
				if (hit.collider.gameObject == container || container == null)
					valid = true;
				// With Castle underneath Room, Closed Card position will always be selected despite being closer to camera
				if (hit.collider.transform.position.z < closestCardPosition.z)
				{
                    closestCardPosition = hit.collider.transform.position;
					UICard card = hit.collider.GetComponent<UICard>();
                    if (card == null)
                    {
                        closedCard = null;
                    }
                    else
                    {
						bool isCombatCard = card.gameObject.GetComponent<CombatCard>() != null;
						bool isInventoryCard = card.gameObject.GetComponent<InventoryCard>() != null;
                        if (closedCard != null && closedCard.transform.position.z <= card.transform.position.z)
                            continue;

						if ((includeCombatCard && isCombatCard) || (includeInventoryCard && isInventoryCard))
							closedCard = card;
                    }
                }
			}

			return valid ? closedCard : null;
		}

		/// <summary>
		/// Unlike PickCard, ranks by hit distance and skips colliders lacking T, so a nearer object
		/// without T does not block one behind it.
		/// </summary>
		public static T PickComponent<T>(Vector2 screenPos, Camera camera = null) where T : Component
		{
			if (camera == null)
				camera = Camera.main;
			Ray ray = camera.ScreenPointToRay(screenPos);
			RaycastHit[] hits = Physics.RaycastAll(ray, float.PositiveInfinity);
			int i = 0;
			T component = null;
			T closestComponent = null;
			float closestDistance = float.PositiveInfinity;
			while (i < hits.Length)
			{
				RaycastHit hit = hits[i];
				component = hit.collider.GetComponent<T>();
				if (component != null && hit.distance < closestDistance)
				{
					closestComponent = component;
					closestDistance = hit.distance;
				}
				i++;
			}

			return closestComponent;
		}

		/// <summary>
		/// Matches only the collider's own GameObject, at any depth along the ray; colliders on the
		/// container's children do not count.
		/// </summary>
		public static bool IsOverContainer(this GameObject container, Vector2 screenPos)
		{
			Ray ray = Camera.main.ScreenPointToRay(screenPos);
			RaycastHit[] hits = Physics.RaycastAll(ray, float.PositiveInfinity);
			foreach (RaycastHit hit in hits)
			{
				if (hit.collider.gameObject == container)
					return true;
			}

			return false;
		}

		public static Vector3 ToWorldPos(this Vector2 screenPos)
		{
			Ray ray = Camera.main.ScreenPointToRay(screenPos);
			// Intersects the ray with the plane z = 0. Example: origin z −10 and direction z 1
			// give a distance of 10 along the ray, landing at z 0.
			float z = -ray.origin.z/ray.direction.z;
			Vector3 worldPos = ray.GetPoint(z);
			return worldPos;
		}

		/// <summary>
		/// Returns the first DropOutlet in RaycastAll order, which is not sorted by distance.
		/// </summary>
		public static DropOutlet PickDropOutlet(this Vector2 screenPos)
		{
			Ray ray = Camera.main.ScreenPointToRay(screenPos);
			RaycastHit[] hits = Physics.RaycastAll(ray, float.PositiveInfinity);
			foreach (RaycastHit hit in hits)
			{
				DropOutlet component = hit.collider.GetComponent<DropOutlet>();
				if (component) return component;
			}
			return null;
		}
		
		/// <summary>
		/// returns the size of a given 2DToolkit GameObject if it has a tk2dBaseSprite attached. 
		/// Returns a Vector of (0,0,0) if not successful.
		/// </summary>
		/// <param name="obj"></param>
		/// <returns></returns>
		public static Vector2 getSize(GameObject obj)
		{
			tk2dBaseSprite sprite = obj.GetComponent<tk2dBaseSprite>();
			if(sprite == null)
			{
				return new Vector3(0,0,0);
			}
							
			// Sliced sprites report their set dimensions, and other sprites report the x and y of
			// their bounds.
			if(sprite is tk2dSlicedSprite)
			{
				return ((tk2dSlicedSprite)sprite).dimensions;
			}
			return new Vector2(sprite.GetBounds().size.x, sprite.GetBounds().size.y);
		}

		/// <summary>
		/// Enum for ScreenZone
		/// </summary>
		public enum TScreenZone
		{
			UpperLeft,
			UpperRight,
			LowerLeft,
			LowerRight
		}

		/// <summary>
		/// Tints a given object with the given color
		/// </summary>
		/// <param name="obj">tk2dBaseSprite to tint</param>
		/// <param name="color">color to apply</param>
		public static void tintObject(GameObject obj, Color color)
		{
			tk2dBaseSprite sprite = obj.GetComponent<tk2dBaseSprite>();
			if(sprite == null)
			{
				return;
			}
			sprite.color = color;
			
		}
		
	}
}
