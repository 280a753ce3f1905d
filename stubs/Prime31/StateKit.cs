// Stand-in for Prime31's StateKit and MathHelpers.
using System;
using System.Collections.Generic;

namespace Prime31.StateKit
{
    public abstract class SKState<T>
    {
        protected SKStateMachine<T> _machine;
        protected T _context;

        internal void setMachineAndContext(SKStateMachine<T> machine, T context)
        {
            _machine = machine;
            _context = context;
        }

        public virtual void begin() { }
        public abstract void update(float deltaTime);
        public virtual void end() { }
    }

    public class SKStateMachine<T>
    {
        readonly T _context;
        readonly Dictionary<Type, SKState<T>> _states = new Dictionary<Type, SKState<T>>();
        public SKState<T> currentState { get; private set; }
        public SKState<T> previousState { get; private set; }

        public SKStateMachine(T context, SKState<T> initialState)
        {
            _context = context;
            addState(initialState);
            currentState = initialState;
            currentState.begin();
        }

        public void addState(SKState<T> state)
        {
            state.setMachineAndContext(this, _context);
            _states[state.GetType()] = state;
        }

        public void update(float deltaTime) => currentState.update(deltaTime);

        /// <summary>Both fields are set before the old state's end() and the new state's begin() run.</summary>
        public R changeState<R>() where R : SKState<T>
        {
            if (currentState is R same && currentState.GetType() == typeof(R)) return same;
            previousState = currentState;
            currentState = _states[typeof(R)];
            previousState.end();
            currentState.begin();
            return (R)currentState;
        }
    }
}

namespace Prime31
{
    public static class MathHelpers
    {
        /// <summary>Maps value from the range [leftMin, leftMax] onto [rightMin, rightMax], without clamping.</summary>
        public static float map(float value, float leftMin, float leftMax, float rightMin, float rightMax) =>
            rightMin + (value - leftMin) * (rightMax - rightMin) / (leftMax - leftMin);
    }
}
