/*
 * The WebGUI's order rules without WPF: which operator actions an order offers for its state and
 * operation (the server's enums), which orders its poll of running orders fetches, and the server's
 * status and log answers as its own serializer writes them, read into the client's copies.
 */
extern alias server;
using System;
using System.Collections.Generic;
using Lanbero.RobotManager.Server.DataService;
using Lanbero.RobotManager.Server.Entities;
using Lanbero.RobotManager.Server.Manager;
using Lanbero.RobotManager.WebGUI.DataServiceProxy;
using Xunit;
using ServerSide = server::Lanbero.RobotManager.Server;

namespace Lanbero.RobotManager.WebGui.Tests
{
    /// <summary>
    /// The client's proxy types and the server's types share names, so the server's are reached
    /// through the server alias as ServerSide, and the unqualified names are the client's.
    /// </summary>
    public class OrderTests
    {
        /// <summary>
        /// Only the two ordinals are set, cast from the server's enums, so every Can property below
        /// is derived from state and operation alone.
        /// </summary>
        private static Order Order(OrderState state, Operation operation)
        {
            return new Order { StateOrd = (int)state, CurrentOperationOrd = (int)operation };
        }

        [Fact]
        public void OrderActions_FollowTheOrdersStateAndOperation()
        {
            // Pausing can be toggled while paused or while in progress, but not at the Abortable
            // operation and not once failed.
            Assert.True(Order(OrderState.Paused, Operation.ReadyToBurn).CanTogglePausedState);
            Assert.True(Order(OrderState.InProgress, Operation.CollectingData).CanTogglePausedState);
            Assert.False(Order(OrderState.InProgress, Operation.Abortable).CanTogglePausedState);
            Assert.False(Order(OrderState.Failed, Operation.ReadyToBurn).CanTogglePausedState);

            // A failed order is retried from receiving on, but not while the burn device still holds it.
            Assert.True(Order(OrderState.Failed, Operation.ProcessedByBurnDevice).CanRetry);
            Assert.True(Order(OrderState.FailedPartially, Operation.CompilingMediaContent).CanRetry);
            Assert.False(Order(OrderState.Failed, Operation.ProcessingByBurnDevice).CanRetry);
            Assert.False(Order(OrderState.Failed, Operation.Idle).CanRetry);
            Assert.False(Order(OrderState.InProgress, Operation.ProcessedByBurnDevice).CanRetry);

            // Abort is offered while Pausing or FailedPartially. An in-progress order at Abortable
            // and a completed one offer none.
            Assert.True(Order(OrderState.Pausing, Operation.CreatingLabel).CanAbort);
            Assert.True(Order(OrderState.FailedPartially, Operation.ReadyToBurn).CanAbort);
            Assert.False(Order(OrderState.InProgress, Operation.Abortable).CanAbort);
            Assert.False(Order(OrderState.SuccessfullyCompleted, Operation.SuccessfullyCompleted).CanAbort);

            // Jumping over needs InProgress; the same ReadyToBurn step while paused offers none.
            Assert.True(Order(OrderState.InProgress, Operation.ReadyToBurn).CanJumpOver);
            Assert.False(Order(OrderState.Paused, Operation.ReadyToBurn).CanJumpOver);
        }

        [Fact]
        public void RunningOrdersPoll_FetchesFailedOrdersThatChangedInTheLastTenMinutes()
        {
            // IsRunningOrder is an expression, so it is compiled into a delegate to test plain
            // objects in memory.
            Func<Order, bool> running = WebGUI.DataServiceProxy.Order.IsRunningOrder.Compile();
            // Only the state and the last change are set, the latter minutesAgo minutes before
            // now.
            Func<OrderState, int, Order> order = (state, minutesAgo) => new Order { StateOrd = (int)state, LastModifiedDate = DateTime.Now.AddMinutes(-minutesAgo) };

            // A failed order changed 1 minute ago counts and one changed 20 minutes ago does not,
            // while an in-progress order still counts after 60 minutes.
            Assert.True(running(order(OrderState.Failed, 1)));
            Assert.True(running(order(OrderState.FailedPartially, 1)));
            Assert.True(running(order(OrderState.InProgress, 60)));
            Assert.False(running(order(OrderState.Failed, 20)));
        }

        [Fact]
        public void ServerAnswers_AsTheServerWritesThem_ReadIntoTheClientsCopies()
        {
            // A fixed time, so the round trip can be compared exactly.
            var time = new DateTime(2024, 1, 5, 10, 30, 0);
            var serverItems = new List<ServerSide.Manager.LogItem>
            {
                new ServerSide.Manager.LogItem { TimeStamp = time, Message = "Medium für Müller gebrannt", Level = log4net.Core.Level.Warn.Value, OrderIdentifier = "Order:7", CalledAE = "RM3", LocalPort = 104 },
            };
            // Written by the server's serializer and read back by the client's into the client's
            // LogItem. The level goes over as Warn's number and comes back as the LevelName that
            // matches Warn's display name.
            var items = ServerSide.DataService.Extensions.DataContractSerialize(serverItems).DataContractDeserializeString<List<LogItem>>();
            Assert.Single(items);
            Assert.Equal(time, items[0].TimeStamp);
            Assert.Equal("Medium für Müller gebrannt", items[0].Message);
            Assert.Equal("Order:7", items[0].OrderIdentifier);
            Assert.Equal(log4net.Core.Level.Warn.DisplayName, items[0].LevelName);

            // 5,000,000,000 is above the uint maximum of 4,294,967,295, so the client's
            // IncomingBytes must carry the full 64-bit value.
            var serverReceiver = new ServerSide.DataService.DicomReceiverStatusDTO { LocalAETitle = "RM3", IsListening = true, IncomingBytes = 5000000000UL };
            // ActiveConnections already exists on a new DTO, so a connection is added directly.
            serverReceiver.ActiveConnections.Add(new ServerSide.DataService.DicomServerDTO { CallingAE = "CT1", CalledAE = "RM3", RemoteHost = "10.0.0.5", LocalPort = 104 });
            var receiver = ServerSide.DataService.Extensions.DataContractSerialize(serverReceiver).DataContractDeserializeString<DicomReceiverStatusDTO>();
            Assert.True(receiver.IsListening);
            Assert.Equal(5000000000UL, receiver.IncomingBytes);
            // Exactly one connection must come back, with its calling AE intact.
            Assert.Equal("CT1", Assert.Single(receiver.ActiveConnections).CallingAE);

            // Only some fields are set; the round trip must keep NeedsHotfolder true.
            var serverRobot = new ServerSide.DataService.RobotDeviceSystemStatusDTO { BrandType = "Primera", Status = "Error", ErrorCode = "Cover open", NeedsHotfolder = true };
            var robot = ServerSide.DataService.Extensions.DataContractSerialize(serverRobot).DataContractDeserializeString<RobotDeviceSystemStatusDTO>();
            Assert.Equal("Cover open", robot.ErrorCode);
            Assert.Equal("Primera", robot.BrandType);
            Assert.True(robot.NeedsHotfolder);
        }
    }
}
