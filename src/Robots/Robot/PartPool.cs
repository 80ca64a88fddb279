using System.Collections.Generic;
using UnityEngine;

namespace Robots.Robot
{
	/// <summary>
	/// A pool of robot body parts on the dispenser.
	/// </summary>
	public class PartPool : MonoBehaviour
	{
		/// <summary>
		/// Gets whether any parts are held in the pool.
		/// </summary>
		public bool HasParts { get { return Parts.Count > 0; } }
		/// <summary>
		/// Gets a list of parts in the pool.
		/// <para/>
		/// List is created on the first access.
		/// </summary>
		public List<Part> Parts
		{
			get
			{
				m_Parts = m_Parts ?? new List<Part>();
				return m_Parts;
			}
		}
		/// <summary>
		/// Gets the class Transform.
		/// </summary>
		public Transform Transform
		{
			get
			{
				m_Transform = m_Transform ?? GetComponent<Transform>();
				return m_Transform;
			}
		}

		/// <summary>
		/// Deactivates the pool object and instantiates new parts for each unlocked element of the
		/// <see cref="PartCatalog"/> in the given category. Returns whether a freshly unlocked element was added.
		/// </summary>
		/// <param name="categoryName">the category name used to lookup <see cref="PartCatalogElement"/>'s.</param>
		public bool InitWithCategoryName(string categoryName)
		{
			// Deactivated so the pooled instances stay hidden until depooled to the parent.
			gameObject.SetActive(false);
			var elements = PartCatalog.Instance.GetUnlockedElementsInCategory(categoryName);
			if (elements.Count == 0)
			{
				Debug.LogWarningFormat("No PartCatalogElements found for {0}", categoryName);
				return false;
			}
			var lastElement = elements[elements.Count - 1];
			// Only the last unlocked element is checked for being freshly unlocked.
			var hasFreshlyUnlockedElement = PartCatalog.Instance.FreshlyUnlockedElement == lastElement;
			if (hasFreshlyUnlockedElement)
			{
				// A freshly unlocked element's parts are added first so they come out first, with
				// no random shift.
				AddPartCatalogElement(lastElement);
				elements.Remove(lastElement);
			}
			foreach (var element in elements)
			{
				AddPartCatalogElement(element);
			}
			if (!hasFreshlyUnlockedElement)
			{
				SetRandomFirstPart();
			}
			return hasFreshlyUnlockedElement;
		}

		/// <summary>
		/// Depools and returns the first part in the list, or null.
		/// </summary>
		public Part Depool()
		{
			Part result = null;
			if (HasParts)
			{
				result = Parts[0];
				// The part moves to the pool's parent, which takes it out of the hidden pool
				// object.
				result.Transform.SetParent(Transform.parent);
				Parts.Remove(result);
			}
			return result;
		}

		/// <summary>
		/// Repools if the catalog contains the given part and it is not already repooled.
		/// Resets various properties including the depth group.
		/// </summary>
		/// <param name="part"></param>
		public void Repool(Part part)
		{
			// The Contains check stops a part being listed twice; it is a linear search of the
			// list.
			if (CatalogContains(part) && !Parts.Contains(part))
			{
				if (part.DepthGroup)
				{
					part.DepthGroup.RemoveElement(part);
				}
				Parts.Add(part);
				part.Transform.parent = Transform;
				part.Transform.localPosition = Vector3.zero;
				part.Transform.localRotation = Quaternion.identity;
				// Scale, rotation and position are all reset so a repooled part comes back looking
				// like a fresh one.
				part.Transform.localScale = Vector3.one;
			}
		}

		/// <summary>
		/// Returns whether the catalog contains the given Part.
		/// </summary>
		/// <param name="part"></param>
		/// <returns></returns>
		public bool CatalogContains(Part part)
		{
			return Catalog.Contains(part);
		}

		/// <summary>
		/// Gets the part catalog. Contains the instantiated part objects.
		/// </summary>
		HashSet<Part> Catalog
		{
			get
			{
				m_Catalog = m_Catalog ?? new HashSet<Part>();
				return m_Catalog;
			}
		}

		/// <summary>
		/// Adds all catalog part entries from the element.
		/// </summary>
		/// <param name="element"></param>
		void AddPartCatalogElement(PartCatalogElement element)
		{
			foreach (var part in element.Parts)
			{
				AddCatalogPart(part);
			}
		}

		/// <summary>
		/// Instantiates and adds the given part to the catalog and pool.
		/// </summary>
		/// <param name="part"></param>
		void AddCatalogPart(Part part)
		{
			var partInstance = GameObject.Instantiate(part);
			// Keeps the prefab name instead of the Instantiate "(Clone)" suffix.
			partInstance.gameObject.name = part.gameObject.name;
			partInstance.Transform.parent = Transform;
			partInstance.Transform.localPosition = Vector3.zero;
			Catalog.Add(partInstance);
			Parts.Add(partInstance);
		}

		/// <summary>
		/// Moves a random number of first parts to the back, so that a random part appears first.
		/// </summary>
		void SetRandomFirstPart()
		{
			if (HasParts)
			{
				// The shift is 0 to Count-1, so with 3 parts a shift of 2 makes the old third part
				// first.
				var shift = UnityEngine.Random.Range(0, Parts.Count);
				var shifted = new List<Part>();
				while (shifted.Count < shift)
				{
					shifted.Add(Parts[0]);
					Parts.RemoveAt(0);
				}
				Parts.AddRange(shifted);
			}
		}

		/// <summary>
		/// List of parts available to depool.
		/// </summary>
		List<Part> m_Parts;
		/// <summary>
		/// The unique part instances instantiated from <see cref="PartCatalog"/>.
		/// </summary>
		HashSet<Part> m_Catalog;
		/// <summary>
		/// The <see cref="Transform"/> component.
		/// </summary>
		Transform m_Transform;
	}
}
