/*
 * Runs match sequence commands as a coroutine on a host MonoBehaviour, stepping each active
 * command once per frame. Commands wait in a FIFO queue. New ones start only while the most
 * recently started active command is not blocking, so non-blocking commands overlap.
 * StartProcessing and StopProcessing must alternate, and every enqueued command must be an
 * IronSequenceCommand, or the cast in Enqueue throws.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using solnerex.core.commands;
using iron.match.sequences;
using UnityEngine;

namespace iron.match.commands
{
    public class MatchCommandQueue
    {
        private readonly Queue<IronSequenceCommand> commandQueue;
        private readonly List<IronSequenceCommand> runningCommands;
        private bool running;
        /// <summary>
        /// Incremented on each start. A coroutine from an earlier start then sees a stale
        /// generation and exits, even if processing was stopped and restarted before it resumed.
        /// </summary>
        private int generation;

        public MatchCommandQueue() {
            commandQueue = new Queue<IronSequenceCommand>();
            runningCommands = new List<IronSequenceCommand>();
        }

        public void StartProcessing(MonoBehaviour coroutineHost) {
            if (running) {
                throw new InvalidOperationException("MatchCommandQueue is already running!");
            }

            running = true;
            generation++;
            coroutineHost.StartCoroutine(processQueue());
        }

        public void StopProcessing() {
            if (!running) {
                throw new InvalidOperationException("MatchCommandQueue is not running!");
            }

            running = false;
        }

        public void Enqueue(solnerex.core.commands.Command command) {
            commandQueue.Enqueue((IronSequenceCommand) command);
        }

        private IEnumerator processQueue() {
            var loopGeneration = generation;
            // When nothing is running, waits frame by frame for a command, rechecking after each
            // yield whether processing was stopped or restarted.
            while (running && loopGeneration == generation) {
                if (runningCommands.Count == 0) {
                    while (commandQueue.Count == 0) {
                        yield return null;
                        if (!running || loopGeneration != generation) {
                            yield break;
                        }
                    }
                }

                var sequenceFinished = false;
                // Steps every running command once and drops those that have finished,
                // decrementing i so the element shifted into that slot is not skipped.
                for (var i = 0; i < runningCommands.Count; i++) {
                    var subCommand = runningCommands[i];
                    if (!subCommand.MoveNext()) {
                        runningCommands.RemoveAt(i--);
                    } else {
                        sequenceFinished = true;
                    }
                }

                while (commandQueue.Count > 0) {
                    // Only the last-added running command's Blocking flag matters. For example,
                    // with non-blocking A and then blocking B running, nothing new starts until B
                    // finishes.
                    if (runningCommands.Count != 0 && runningCommands[runningCommands.Count - 1].Blocking) {
                        break;
                    }

                    var command = commandQueue.Dequeue();
                    // The first step runs here. A command that completes in one step never joins
                    // runningCommands, so the loop moves straight on to the next queued command.
                    if (command.MoveNext()) {
                        //Guard against non-running commands
                        runningCommands.Add(command);
                        sequenceFinished = true;
                    }
                }

                // Yields only while some command is still active. Otherwise the outer loop returns
                // to the top and waits for new commands there.
                if (sequenceFinished) {
                    yield return null;
                }
            }
        }
    }
}
