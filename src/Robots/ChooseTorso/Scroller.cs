/*
 * Runs an endless horizontal carousel. Drags move a target scroll offset, a per-frame coroutine
 * eases the real offset toward it, and applying the offset slides the tile container so that the
 * tile at that offset sits at this object's x. Offsets wrap into a window one loop wide. Only
 * tiles between the two bound markers stay active, and each is shifted by whole loops to lie near
 * the center. Initialize shuffles and lays out the tiles and should run before
 * StartAcceptingTouches.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

using JalteTra;
using CalterelTouch;
using Touch = CalterelTouch.Touch;

namespace Robots.ChooseTorso
{
	public class Scroller : MonoBehaviour, ISingleTouchObserver
	{
		public delegate void TileDelegate(Transform tile);

		/// <summary>
		/// Parent whose children are the tiles. It is the object moved to scroll, and tile indices
		/// are read from positions in its local space.
		/// </summary>
		[SerializeField] public Transform TileContainer = null;
		/// <summary>
		/// World markers for the visible edges. The tiles under them set the range kept active, and
		/// their spacing sets the drag-release threshold.
		/// </summary>
		[SerializeField] public Transform LeftBound;
		[SerializeField] public Transform RightBound;
		/// <summary>
		/// When set, releasing a drag snaps the target to a whole tile. Otherwise the target stays
		/// where the drag left it.
		/// </summary>
		[SerializeField] public bool PagedScrolling;

		public TileDelegate OnTileSelect;
		public TileDelegate OnTileEnable;

		float m_Width;
		/// <summary>
		/// Current offset, kept in [-Width/2, Width/2]. The container sits at Center minus this
		/// value.
		/// </summary>
		float m_Scroll;
		/// <summary>
		/// Offset that the drag or the spring moves toward each frame, wrapped the same way.
		/// </summary>
		float m_TargetScroll;
		AudioSet m_ShakeAudio;
		Camera m_Camera;
		Transform m_Transform;
		List<Transform> m_Tiles;

		public Transform Transform
		{
			get
			{
				m_Transform = m_Transform ?? GetComponent<Transform>();
				return m_Transform;
			}
		}

		public Camera Camera
		{
			// Falls back to the main camera whenever none has been assigned.
			get { return m_Camera == null ? Camera.main : m_Camera; }
			set { m_Camera = value; }
		}

		public float Scroll
		{
			get { return m_Scroll; }
			set
			{
				value = WrappedScroll(value);

				// Only a real change repositions the container, so assigning the same value does
				// nothing.
				if( m_Scroll != value )
				{
					m_Scroll = value;
					ApplyScroll();
				}
			}
		}

		public List<Transform> Tiles
		{
			get
			{
				// Built once from the container's children in hierarchy order. Later child changes
				// are not picked up, while edits to the list itself (shuffle, removal) are what
				// every index lookup uses.
				if( m_Tiles == null )
				{
					m_Tiles = new List<Transform>();
					foreach( Transform tile in TileContainer )
					{
						m_Tiles.Add( tile );
					}
				}
				return m_Tiles;
			}
		}

		public float TileWidth { get { return 4f; } }

		public float Width
		{
			get
			{
				// Cached once positive, so it reflects the tile count at first use. Example: five
				// tiles give 20.
				m_Width = m_Width > 0 ? m_Width : Tiles.Count * TileWidth;
				return m_Width;
			}
		}

		public float DragResponse { get { return 0.2f; } }
		public float SpringStrength { get { return 0.06f; } }
		public float SpringDamping { get { return 0.75f; } }
		public float ScrollSpeed { get; private set; }

		AudioSet ShakeAudio
		{
			get
			{
				m_ShakeAudio = m_ShakeAudio ?? GetComponentInChildren<AudioSet>();
				return m_ShakeAudio;
			}
		}

		AudioPlayer ScrollLoop { get; set; }
		Touch Touch { get; set; }

		bool IsAcceptingTouches { get; set; }
		bool IsGrabbed { get { return Touch != null; } }

		float TargetScroll
		{
			get { return m_TargetScroll; }
			set { m_TargetScroll = WrappedScroll(value); }
		}

		Transform CurrentTile { get { return Tiles[CurrentIndex]; } }
		Transform LeftTile { get { return Tiles[LeftIndex]; } }
		Transform RightTile { get { return Tiles[RightIndex]; } }
		float Center { get { return Transform.position.x; } }
		/// <summary>
		/// Slot under this object's x. The left and right versions do the same for the bound
		/// markers.
		/// </summary>
		int CurrentIndex { get { return TileIndexAt(Transform.position); } }
		int LeftIndex { get { return TileIndexAt(LeftBound.position); } }
		int RightIndex { get { return TileIndexAt(RightBound.position); } }
		int TargetIndex { get { return TileIndexAtScroll(TargetScroll); } }

		void Awake()
		{
			IsAcceptingTouches = false;
		}

		void Start()
		{
			// Default to starting hidden.
			gameObject.SetActive(false);
		}

		public void Initialize()
		{
			// Horizontally center tiles.
			TileContainer.position = new Vector3(
				Center,
				TileContainer.position.y,
				TileContainer.position.z
			);

			// Randomize tiles.
			for (int i = Tiles.Count - 1; i > 0; i--)
			{
				// Range(0, i + 1) includes i, so a tile may keep its slot (Fisher-Yates).
				int j = UnityEngine.Random.Range(0, i + 1);
				Transform temp = Tiles[i];
				Tiles[i] = Tiles[j];
				Tiles[j] = temp;
			}

			// Places each tile at its list index times TileWidth in container space, so rounding a
			// local x by TileWidth gives back its list index.
			for( int i = 0; i < Tiles.Count; i++ )
			{
				Tiles[ i ].localPosition = Vector3.right * (i * TileWidth);
			}

			// Start from scratch.
			Scroll = 0f;
			// Setting Scroll to 0 skips ApplyScroll when the offset was already 0, so the call is
			// repeated here to place, wrap and enable the tiles regardless.
			ApplyScroll();
		}

		public void StartAcceptingTouches( float delay )
		{
			gameObject.SetActive( true );
			// The loop starts silent. UpdateScroll sets its volume from the remaining gap each
			// frame.
			ScrollLoop = ShakeAudio.Play( "ShakeLoop" );
			ScrollLoop.Volume = 0f;
			StartCoroutine( UpdateScrollAsync( delay ) );
		}

		public IEnumerator UpdateScrollAsync( float delay )
		{
			float delayTimer = 0f;

			// The delay only applies while touches are not yet accepted, and the strip still
			// animates during it. A later run goes straight to the endless loop.
			if( !IsAcceptingTouches )
			{
				while( delayTimer < delay )
				{
					delayTimer += Time.deltaTime;

					UpdateScroll();
					yield return null;
				}

				IsAcceptingTouches = true;
			}

			// Never ends by itself. It stops when the object is deactivated, which halts its
			// coroutines.
			while( true )
			{
				UpdateScroll();
				yield return null;
			}
		}

		public void ScrollToNextTile()
		{
			// Aims at the next slot's container-local x, and the setter wraps it. Example with
			// Width 20: a tile at local 16 gives target -4.
			TargetScroll = ScrollForTile( Tiles[ WrappedTileIndex( CurrentIndex + 1 ) ] );
		}

		public void ScrollToPreviousTile()
		{
			TargetScroll = ScrollForTile( Tiles[ WrappedTileIndex( CurrentIndex - 1 ) ] );
		}

		// Resets (deactivates) the Scroller.
		//
		public void DisableScroller()
		{
			gameObject.SetActive( false );
		}

		/// <summary>
		/// Unlike a center tap, this plays no sound and invokes OnTileSelect unconditionally, so a
		/// handler must be assigned. The removed tile stops counting in index wrapping.
		/// </summary>
		public void ChooseCurrentTile()
		{
			Transform middleTile = GetMiddleTile();
			Tiles.Remove( middleTile );
			OnTileSelect( middleTile );
		}

		// Interface: ISingleTouchObserver
		public bool OnTouchBegan( Touch touch )
		{
			// Touches that arrive before the start delay ends are not grabbed, so their moves and
			// releases are ignored.
			if( IsAcceptingTouches )
			{
				Grab( touch );
			}

			return true;
		}

		// Interface: ISingleTouchObserver
		public void OnTouchMoved( Touch touch )
		{
			if( !IsGrabbed )
			{
				return;
			}

			Vector3 worldCurrent = Camera.ScreenToWorldPoint( touch.Position );
			Vector3 worldPrevious = Camera.ScreenToWorldPoint( touch.PreviousPosition );
			Vector3 worldDelta = worldCurrent - worldPrevious;

			// Subtracting makes tiles follow the finger: a rightward drag lowers the offset, which
			// moves the container right.
			TargetScroll -= worldDelta.x;
		}

		// Interface: ISingleTouchObserver
		public void OnTouchEnded( Touch touch )
		{
			if( IsGrabbed )
			{
				Release();
			}
		}

		// Interface: ISingleTouchObserver
		public void OnTouchCancelled( Touch touch )
		{
			OnTouchEnded( touch );
		}

		protected virtual void Grab( Touch touch )
		{
			Touch = touch;
			// Matching the target to the current offset and zeroing speed stops any spring motion,
			// so the strip does not jump on touch.
			TargetScroll = Scroll;
			ScrollSpeed = 0f;
		}

		protected virtual void Release()
		{
			if( Touch.IsTap )
			{
				float x = Camera.ScreenToWorldPoint( Touch.Position ).x;
				float delta = x - Center;
				// Taps more than 1.6 units from center step a tile. Example: a tap at Center + 2
				// goes to the next tile, and a tap at Center - 1 selects the middle tile.
				float tapRadius = TileWidth * 0.8f;

				if( delta <= -tapRadius * 0.5f )
				{
					ScrollToPreviousTile();
				}
				else if( delta >= tapRadius * 0.5f )
				{
					ScrollToNextTile();
				}
				else if( OnTileSelect != null )
				{
					ShakeAudio.Play( "Selected" );

					Transform middleTile = GetMiddleTile();
					Tiles.Remove( middleTile );
					OnTileSelect( middleTile );
				}
			}
			else
			{
				ShakeAudio.Play("Release");
				// Without PagedScrolling this only plays the sound, and the target stays where the
				// drag left it.
				CalculateTargetScroll();
			}

			// Clearing the touch ends the grab, so UpdateScroll switches to the spring.
			Touch = null;
		}

		/// <summary>
		/// Finds the tile nearest Center by world x across the whole list, active or not. Ties keep
		/// the earlier tile, and an empty list yields null.
		/// </summary>
		Transform GetMiddleTile()
		{
			Transform middleTile = null;
			var minDist = float.PositiveInfinity;

			foreach( var tile in Tiles )
			{
				var dist = Mathf.Abs( tile.position.x - Center );

				if( dist < minDist )
				{
					middleTile = tile;
					minDist = dist;
				}
			}

			return middleTile;
		}

		bool CalculateTargetScroll()
		{
			int tileIndex = CurrentIndex;

			float speedFramesThreshold = 0.15f;
			// A release faster than 0.15 units per frame carries on one tile in the direction of
			// motion, if the current tile has already passed center that way.
			bool movingFast = Mathf.Abs( ScrollSpeed ) > speedFramesThreshold;
			if( movingFast && Mathf.Sign( Center - CurrentTile.position.x ) == Mathf.Sign( ScrollSpeed ) )
			{
				tileIndex = WrappedTileIndex( tileIndex + (int)Mathf.Sign( ScrollSpeed ) );
			}
			else
			{
				// Otherwise the target moves one tile toward the pull when the tile is offset by
				// more than a quarter of the bound span, unless speed is at least 1 and opposed.
				// Example: bounds 6 apart give a threshold of 1.5, so an offset of 1.8 advances.
				float tileDelta = Center - CurrentTile.position.x;
				float deltaThreshold = 0.25f * ( RightBound.position.x - LeftBound.position.x );
				bool pulledFar = Mathf.Abs( tileDelta ) > deltaThreshold;
				bool pulledSameWay = Mathf.Abs( ScrollSpeed ) < 1f || Mathf.Sign( ScrollSpeed ) == Mathf.Sign( tileDelta );

				if( pulledFar && pulledSameWay )
				{
					tileIndex = WrappedTileIndex( tileIndex + (int)Mathf.Sign( tileDelta ) );
				}
			}

			if( PagedScrolling )
			{
				TargetScroll = ScrollForTile( Tiles[ tileIndex ] );
			}

			// Returns true if the scroller went to a different tile.
			return CurrentIndex != tileIndex;
		}

		void UpdateScroll()
		{
			// Wrapping takes the short way round. Example with Width 20: target 9 and offset -9
			// give a raw gap of 18, which wraps to -2.
			float delta = WrappedScroll( TargetScroll - Scroll );

			if( ScrollLoop != null )
			{
				ScrollLoop.Volume = Mathf.Abs( delta );
			}

			if( IsGrabbed )
			{
				UpdateScrollDrag( delta );
			}
			else
			{
				UpdateScrollSpring( delta );
			}
		}

		void UpdateScrollDrag( float delta )
		{
			// While held, the offset closes 20% of the gap each frame.
			ScrollSpeed = DragResponse * delta;
			Scroll += ScrollSpeed;
		}

		void UpdateScrollSpring( float delta )
		{
			// A damped spring stepped once per frame: speed gains 6% of the gap, then keeps 75% of
			// itself, so drag speed carries into the coast.
			ScrollSpeed += SpringStrength * delta;
			ScrollSpeed *= SpringDamping;
			Scroll += ScrollSpeed;
		}

		void ApplyScroll()
		{
			// Moves only x so the container sits at Center - Scroll, which puts the tile at local
			// x equal to Scroll under Center.
			TileContainer.position += ( Center - Scroll - TileContainer.position.x ) * Vector3.right;
			UpdateTiles();
		}

		void UpdateTiles()
		{
			DisableOffScreenTiles();
			EnableOnScreenTiles();
		}

		void DisableOffScreenTiles()
		{
			// Walks from just past the right slot round to the left slot, exclusive. Example with
			// five tiles, left 4 and right 1: this disables 2 and 3.
			int begin = WrappedTileIndex( RightIndex + 1 );
			int end = LeftIndex;

			for( int i = begin; i != end; i = WrappedTileIndex( ++i ) )
			{
				DisableTile( Tiles[ i ] );
			}
		}

		void EnableOnScreenTiles()
		{
			int begin = LeftIndex;
			int end = WrappedTileIndex( RightIndex + 1 );

			// Walks from the left slot to the right slot inclusive, across the seam: the same
			// example enables 4, 0 and 1. Each tile is wrapped before it is enabled.
			for (int i = begin; i != end; i = WrappedTileIndex(++i))
			{
				WrapTile(Tiles[i]);
				EnableTile(Tiles[i]);
			}
		}

		void DisableTile( Transform tile )
		{
			if( !tile.gameObject.activeInHierarchy )
			{
				return;
			}

			tile.gameObject.SetActive( false );
		}

		void EnableTile( Transform tile )
		{
			// Already-active tiles return early, so OnTileEnable fires only when a tile turns on.
			if( tile.gameObject.activeInHierarchy )
			{
				return;
			}

			tile.gameObject.SetActive( true );

			if( OnTileEnable != null )
			{
				OnTileEnable( tile );
			}
		}

		void WrapTile( Transform tile )
		{
			float delta = Center - tile.position.x;
			// Shifts the tile by whole loops to the copy nearest Center. Example with Width 20: a
			// tile 15 left of Center moves to 5 right of it.
			Vector3 deltaSteps = Mathf.RoundToInt( delta / Width ) * Width * Vector3.right;

			tile.position += deltaSteps;
		}

		float WrappedScroll(float value)
		{
			// wrap scroll between identical ends
			value %= Width;
			// The remainder keeps the value's sign, so it is then moved by whole widths. Example
			// with Width 20: 27 becomes 7, and 13 becomes -7.
			value -= Mathf.Round(value / Width) * Width;
			return value;
		}

		float ScrollForTile( Transform tile )
		{
			// A tile is centered when Scroll equals its container-local x, so this is the offset
			// that centers it.
			return TileContainer.InverseTransformPoint( tile.position ).x;
		}

		int TileIndexAtScroll( float scroll )
		{
			return TileIndexAt( TileContainer.TransformPoint( scroll * Vector3.right ) );
		}

		int TileIndexAt( Vector3 worldPoint )
		{
			// Example: local x 9 gives 2.25, which is slot 2. Local x -3 rounds to -1, which wraps
			// to the last index.
			return WrappedTileIndex( Mathf.RoundToInt( TileContainer.InverseTransformPoint( worldPoint ).x / TileWidth ) );
		}

		int WrappedTileIndex(int i)
		{
			// The C# remainder keeps the sign, so negatives are raised by Count. Example with five
			// tiles: -1 gives 4.
			i %= Tiles.Count;
			i += i < 0 ? Tiles.Count : 0;
			return i;
		}
	}
}
