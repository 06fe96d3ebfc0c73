// Stand-in for the Transitions animation library, which no package registry here serves: the
// members that ArtItem calls, animating a Color property with a Windows Forms timer.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

namespace Transitions
{
    /// <summary>
    /// How far along the way from the start value to the destination a transition is.
    /// </summary>
    public interface ITransitionType
    {
        /// <summary>
        /// The fraction (0 = start value, 1 = destination) after elapsed milliseconds; done is set
        /// once the transition is over.
        /// </summary>
        double getFraction(long elapsed, out bool done);
    }

    /// <summary>
    /// From the start value to the destination at an even pace.
    /// </summary>
    public class TransitionType_Linear : ITransitionType
    {
        int _milliseconds;

        public TransitionType_Linear(int milliseconds)
        {
            _milliseconds = milliseconds;
        }

        public double getFraction(long elapsed, out bool done)
        {
            done = elapsed >= _milliseconds;
            return done ? 1 : (double)elapsed / _milliseconds;
        }
    }

    /// <summary>
    /// To the destination and back, a number of times, ending on the start value.
    /// </summary>
    public class TransitionType_Flash : ITransitionType
    {
        int _flashes;
        int _milliseconds;

        public TransitionType_Flash(int flashes, int milliseconds)
        {
            _flashes = flashes;
            _milliseconds = milliseconds;
        }

        public double getFraction(long elapsed, out bool done)
        {
            done = elapsed >= (long)_flashes * _milliseconds;
            if (done) return 0;
            double phase = (double)(elapsed % _milliseconds) / _milliseconds;
            return phase < 0.5 ? phase * 2 : (1 - phase) * 2;
        }
    }

    /// <summary>
    /// Changes a Color property of an object step by step on the UI thread.
    /// </summary>
    public static class Transition
    {
        // A new transition of a property stops the one still running on it.
        static Dictionary<Tuple<object, string>, Timer> running = new Dictionary<Tuple<object, string>, Timer>();

        public static void run(object target, string propertyName, object destinationValue, ITransitionType transitionType)
        {
            PropertyInfo property = target.GetType().GetProperty(propertyName);
            Color start = (Color)property.GetValue(target, null);
            Color destination = (Color)destinationValue;
            Tuple<object, string> key = Tuple.Create(target, propertyName);
            Timer previous;
            if (running.TryGetValue(key, out previous)) previous.Dispose();

            Timer timer = new Timer();
            timer.Interval = 15;
            running[key] = timer;
            Stopwatch clock = Stopwatch.StartNew();
            timer.Tick += delegate
            {
                bool done;
                double f = transitionType.getFraction(clock.ElapsedMilliseconds, out done);
                property.SetValue(target, Color.FromArgb(
                    (int)Math.Round(start.A + (destination.A - start.A) * f),
                    (int)Math.Round(start.R + (destination.R - start.R) * f),
                    (int)Math.Round(start.G + (destination.G - start.G) * f),
                    (int)Math.Round(start.B + (destination.B - start.B) * f)), null);
                if (done)
                {
                    timer.Dispose();
                    running.Remove(key);
                }
            };
            timer.Start();
        }
    }
}
