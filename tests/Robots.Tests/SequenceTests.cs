/*
 * Tests that a sequence multiplexer plays a named sequence, running its items in order. Each item
 * holds back the next for its blocking time, and a caller waiting on the play coroutine resumes
 * only after the sequence has run. The fixture builds one "Intro" sequence under the multiplexer:
 * a half-second move, a quarter-second scale, then a toggle and a custom call that both block for
 * zero time. Initializing a sequence puts its items back to their starting states, and zero
 * durations apply an item's end state at once.
 */
using System.Collections;
using System.Collections.Generic;
using Robots.Utils;
using UnityEngine;
using Xunit;

namespace Robots.Tests
{
    public class SequenceTests : GameTest
    {
        /// <summary>What a custom item calls, and a caller that waits for a named sequence.</summary>
        public class Runner : MonoBehaviour
        {
            /// <summary>
            /// Waves counts the calls the custom item makes to Wave; Done is set once the awaited
            /// sequence has finished.
            /// </summary>
            public int Waves;
            public bool Done;

            /// <summary>
            /// Called only by name, through the custom item's MethodToCall.
            /// </summary>
            void Wave()
            {
                Waves++;
            }

            public IEnumerator PlayAndWait(SequenceMultiplexer sequences, string name)
            {
                // Yields the nested coroutine, so Done is set only after Play has finished.
                yield return StartCoroutine(sequences.Play(name));
                Done = true;
            }
        }

        readonly SequenceMultiplexer m_Sequences;
        readonly Runner m_Runner;
        readonly Transform m_Box;
        readonly Transform m_From;
        readonly Transform m_To;
        readonly GameObject m_Flag;

        /// <summary>"Intro": move the box (0.5 s), grow it (0.25 s), hide the flag, wave with a sound 0.1 s late.</summary>
        public SequenceTests()
        {
            m_Sequences = new GameObject("Sequences").AddComponent<SequenceMultiplexer>();
            m_Runner = new GameObject("Runner").AddComponent<Runner>();
            m_Box = new GameObject("Box").transform;
            m_From = new GameObject("From").transform;
            m_To = new GameObject("To").transform;
            m_To.position = new Vector3(2f, 0f, 0f);
            m_Flag = new GameObject("Flag");

            Sequence intro = CreateSequence("Intro");
            // The blocking time equals the movement time, so scaling starts just as the box
            // arrives at the 0.5 s mark.
            MovingSequenceItem move = AddItem<MovingSequenceItem>(intro, 0.5f);
            move.MovementObject = m_Box;
            move.Origin = m_From;
            move.Destination = m_To;
            move.MovementTime = 0.5f;
            ScalingSequenceItem scale = AddItem<ScalingSequenceItem>(intro, 0.25f);
            scale.ScalingObject = m_Box;
            scale.StartScale = 1f;
            scale.EndScale = 2f;
            scale.ScaleTime = 0.25f;
            TogglingSequenceItem toggle = AddItem<TogglingSequenceItem>(intro, 0f);
            toggle.ToggleObject = m_Flag;
            // Initialize activates the flag, and playing the sequence then deactivates it, as both
            // tests check.
            toggle.ActiveOnInitialization = true;
            CustomSequenceItem wave = AddItem<CustomSequenceItem>(intro, 0f);
            wave.MonoBehaviour = m_Runner;
            wave.MethodToCall = "Wave";
            wave.Sound = AudioClip.Create("Whoosh", 0.5f);
            // The sound follows the wave call by 0.1 s.
            wave.SoundDelay = 0.1f;
        }

        Sequence CreateSequence(string name)
        {
            GameObject go = new GameObject(name);
            go.transform.SetParent(m_Sequences.transform);
            return go.AddComponent<Sequence>();
        }

        /// <summary>
        /// Adds items in call order, so SequenceItems[0] is the move and [1] is the scale, which
        /// the second test relies on.
        /// </summary>
        static T AddItem<T>(Sequence sequence, float blockingTime) where T : SequenceItem
        {
            GameObject go = new GameObject(typeof(T).Name);
            go.transform.SetParent(sequence.transform);
            T item = go.AddComponent<T>();
            item.BlockingTime = blockingTime;
            sequence.SequenceItems.Add(item);
            return item;
        }

        [Fact]
        public void ASequencePlaysItsItemsInTimeAndPlayingItByNameWaitsForIt()
        {
            m_Runner.StartCoroutine(m_Runner.PlayAndWait(m_Sequences, "Intro"));
            Host.Run(0.25f);
            // At 0.25 s the move is halfway: 0.25 / 0.5 of the way to x = 2 gives x = 1. Scaling
            // has not started.
            Assert.InRange(m_Box.position.x, 1f, 1.1f);
            Assert.Equal(Vector3.one, m_Box.localScale);

            // At 0.6 s the move is done and scaling is 0.1 s into 0.25 s, so the scale is 1 + 0.4
            // × (2 − 1) = 1.4.
            Host.Run(0.35f);
            Assert.Equal(m_To.position, m_Box.position);
            Assert.InRange(m_Box.localScale.x, 1.4f, 1.5f);
            Assert.True(m_Flag.activeSelf);
            Assert.False(m_Runner.Done);

            // By 0.8 s scaling is done, the flag is hidden and Wave has run once, but the delayed
            // sound has not played.
            Host.Run(0.2f);
            Assert.Equal(2f * Vector3.one, m_Box.localScale);
            Assert.False(m_Flag.activeSelf);
            Assert.Equal(1, m_Runner.Waves);
            Assert.DoesNotContain("♪ Whoosh", Host.Printed);
            // By 1.0 s the sound has played and the waiting caller has resumed.
            Host.Run(0.2f);
            Assert.True(m_Runner.Done);
            Assert.Contains("♪ Whoosh", Host.Printed);
        }

        [Fact]
        public void InitializingResetsTheItemsAndZeroTimesJumpToTheEnd()
        {
            Sequence intro = m_Sequences.Get("Intro");
            m_Box.position = new Vector3(5f, 5f, 0f);
            m_Flag.SetActive(false);
            // Initializing moves the box back to From and reactivates the flag.
            intro.Initialize();
            Assert.Equal(m_From.position, m_Box.position);
            Assert.True(m_Flag.activeSelf);

            ((MovingSequenceItem)intro.SequenceItems[0]).MovementTime = 0f;
            ((ScalingSequenceItem)intro.SequenceItems[1]).ScaleTime = 0f;
            // With both durations at zero, the box is already at To when StartCoroutine returns,
            // before any frame runs.
            intro.StartCoroutine(intro.Play());
            Assert.Equal(m_To.position, m_Box.position);
            Host.Run(0.55f);
            Assert.Equal(2f * Vector3.one, m_Box.localScale);

            // Get throws KeyNotFoundException for a name that no sequence has.
            Assert.Throws<KeyNotFoundException>(() => m_Sequences.Get("Outro"));
        }
    }
}
