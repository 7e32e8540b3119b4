/*
 * Tests Messenger's name-keyed broadcasts: a listener is called until it is removed. A name is
 * tied to one callback arity while it has listeners.
 */
using System;
using Xunit;

public class MessengerTests
{
	[Fact]
	public void ListenerHearsItsBroadcastAndNotAfterRemoval()
	{
		int heard = 0;
		Callback<int> listener = value => heard += value;
		Messenger<int>.AddListener("TEST_HEARD", listener);
		Messenger<int>.Broadcast("TEST_HEARD", 5);
		Assert.Equal(5, heard);

		// After removal, the second broadcast of 5 leaves heard at 5.
		Messenger<int>.RemoveListener("TEST_HEARD", listener);
		Messenger<int>.Broadcast("TEST_HEARD", 5);
		Assert.Equal(5, heard);
	}

	[Fact]
	public void SecondArityOnOneNameThrows()
	{
		Callback plain = () => { };
		Messenger.AddListener("TEST_ARITY", plain);
		try
		{
			// With a no-argument listener on the name, both adding and broadcasting the
			// one-argument form throw.
			Assert.ThrowsAny<Exception>(() => Messenger<string>.AddListener("TEST_ARITY", s => { }));
			Assert.ThrowsAny<Exception>(() => Messenger<string>.Broadcast("TEST_ARITY", "x"));
		}
		finally
		{
			Messenger.RemoveListener("TEST_ARITY", plain);
		}
		// Once the last listener is gone the name is free for another arity.
		string got = null;
		Callback<string> typed = s => got = s;
		Messenger<string>.AddListener("TEST_ARITY", typed);
		Messenger<string>.Broadcast("TEST_ARITY", "y");
		Messenger<string>.RemoveListener("TEST_ARITY", typed);
		Assert.Equal("y", got);
	}
}
